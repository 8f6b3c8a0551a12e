/*
 * Runs a shrinking safe zone. MakeBattleField sets a start radius and a shrink rate that reaches
 * 500 after the given time. Update shrinks the zone, scales this object to the radius, then flags
 * every ship of every fleet listed by SpaceShipMaker as inside or outside. Only fleet index 0
 * drives the out-of-safe warning menu.
 */
using UnityEngine;

public class BattlefieldArea : MonoBehaviour {

    public Transform myTf;
    SpaceShipMaker ssMaker;

    public bool isPlay;

    //프린팅 라인
    public bool isCheckShip;

    float maxRadius;
    float deltaSecR;

    float currentRadius;
    float currentDoubleRadius;

    float theta;

    bool openWarnningPopup = false;

	// Use this for initialization
	void Start () {
        ssMaker = GetComponent<SpaceShipMaker>();
	}
	
	// Update is called once per frame
	void Update () {
        if(isPlay)
        {
            currentRadius -= deltaSecR * Time.deltaTime;
            //최소 500m
            if (currentRadius < 500)
            {
                // 500 is the floor, and reaching it also stops the shrinking.
                currentRadius = 500;
                isPlay = false;
            }
            myTf.localScale = new Vector3(currentRadius, currentRadius, currentRadius);
        }

        if(isCheckShip)
        {
            // Holds the radius squared, compared against squared distances to avoid square roots.
            // CheckOutLine reuses the value from the last checked frame.
            currentDoubleRadius = currentRadius * currentRadius;
            float atkRang = 0;
            bool isOutBase = false;
            SpaceShipDamage atkSSD = null;
            SpaceFleetDataManager atkSFDM = null;

            for (int i = 0; i < ssMaker.spaceShipList.Count; i++)
            {
                atkSFDM = ssMaker.spaceShipList[i].GetComponent<SpaceFleetDataManager>();
                if (atkSFDM != null)
                {
                    for (int j = 0; j < atkSFDM.GetCount(); j++)
                    {
                        atkRang = Vector3.SqrMagnitude(myTf.position - atkSFDM.shipObjectList[j].position);
                        atkSSD = atkSFDM.GetTypeFleetShip<SpaceShipDamage>(j);
                        if (atkSSD != null)
                        {
                            atkSSD.OverLine(atkRang > currentDoubleRadius);
                            // Any out-of-zone ship of the first listed fleet turns the warning on.
                            if(i == 0 && atkRang > currentDoubleRadius)
                            {
                                isOutBase = true;
                            }
                        }
                    }
                }
            }

            // The menu is opened or closed only when the state changes, not on every frame.
            if(isOutBase != openWarnningPopup)
            {
                openWarnningPopup = isOutBase;
                if (isOutBase)
                {
                    MenuProvider.Instance.OpenMenu("MenuWarnOutOfSafe");
                }
                else
                {
                    MenuProvider.Instance.CloseMenu("MenuWarnOutOfSafe");
                }
            }
        }
    }

    public void MakeBattleField(float radius, float endTime)
    {
        maxRadius = radius;
        currentRadius = radius;

        // The rate is in units per second so the radius hits 500 at endTime; for example, radius
        // 2500 over 100 s shrinks by 20 per second.
        deltaSecR = (maxRadius - 500) / endTime;
        isPlay = true;

        isCheckShip = true;
    }

    //Check Out of Line
    public bool CheckOutLine(Vector3 point)
    {
        float between = Vector3.SqrMagnitude(myTf.position - point);
        return currentDoubleRadius < between;
    }

    public float GetCurrentRadius()
    {
        return currentRadius;
    }
}
