/*
 * Draws a scaled-down map of the battle area. Each frame it places the player, the move point and
 * the tracked map points at their world X/Z offsets from the area centre times magnification, and
 * scales the area and radar rings to match. A tap stores a point in map units and shows a pointer
 * there. Move converts that point back to world space and steers the fleet to it, while Warp jumps
 * the fleet there after checking the gauge and the area radius. The zoom buttons change the
 * contents scale, and Update divides icon sizes by it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMinimap : MonoBehaviour 
{
    /// <summary>
    /// Converts world units to map units; at 0.025, 1000 world units become 25 on the map.
    /// </summary>
    public float magnification = 0.025f;
    public TextMesh mapNameText;
    public Transform areaLine;
    public Transform playerTrans;
    public Transform movePointTrans;
    public SpriteRenderer moveTargetArrowSpr;
    /// <summary>
    /// Multiplier for the arrow sprite's length per world unit of distance to the move point.
    /// </summary>
    public float moveTargetArrowScaleFactor;
    /// <summary>
    /// Records whether the move-point icon is shown, so UpdateUI toggles its object only when that
    /// changes.
    /// </summary>
    private bool isMovePointDisplayed;

    public Transform parentTrans;
    public Transform centerTrans;
    public Transform playerDirTrans;
    public Transform trackingPointPref;

    public Transform warpPointer;
    public GameObject warpActive;

    /// <summary>
    /// Pool of tracking-point icons. It only grows, and surplus entries are hidden rather than
    /// destroyed.
    /// </summary>
    private List<PointerUI> points = new List<PointerUI>();

    public RectTransform contents;
    
    public Transform radarRangeTrans;
    public Camera uiCam;

	// Use this for initialization
	void Start () 
    {
        uiCam = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

        // The contents are sized to the area diameter in map units plus a margin of 400. A radius
        // of 10000 gives 10000 × 0.025 × 2 + 400 = 900.
        float size = CosmicRuler.Instance.bfArea.GetCurrentRadius() * magnification * 2 + 400;
        contents.sizeDelta = new Vector2(size, size);

	}

    private float currentRadius;
    private float currentRadar;
    private int trackingCount;
    private Vector3 currentPosition;
    private Vector3 moveTargetPosition;

    bool isTouch;
    float touchTime;

    void OnEnable()
    {
        // This is skipped before the game has started. OnDisable checks the same flag before
        // unsubscribing from the warp-gauge event.
        if (!StartFlag.isStart)
        {
            return;
        }

        // Mode 0 shows the galaxy and stage names, mode 1 shows survival with 10, 20 or 30, and
        // mode 2 shows team battle with 2, 5 or 10. An unknown selection leaves the number at 0.
        switch (GameData.isPVPMode)
        {
            case 0:
                mapNameText.text = string.Format("{0} - {1}", Localization.Get(GameData.currentGalaxyConst.galaxyName).ToUpper(), GameData.currentStageConst.isLocalizeName ? Localization.Get(GameData.currentStageConst.stageName).ToUpper() : GameData.currentStageConst.stageName.ToUpper());
                break;
            case 1:
                int mode = 0;
                switch (DataClass.Instance.userData.selectedSuvivalMode)
                {
                    case 0:
                        mode = 10;
                        break;
                    case 1:
                        mode = 20;
                        break;
                    case 2:
                        mode = 30;
                        break;
                }
                mapNameText.text = string.Format("{0} - 1 : {1}", Localization.Get("survival"), mode);
                break;
            case 2:
                mode = 0;
                switch (DataClass.Instance.userData.selectedTeamBattleMode)
                {
                    case 0:
                        mode = 2;
                        break;
                    case 1:
                        mode = 5;
                        break;
                    case 2:
                        mode = 10;
                        break;
                }
                mapNameText.text = string.Format("{0} - {1} : {1}", Localization.Get("teamBattle"), mode);
                break;
        }

        // Warp shows as ready only when the gauge ratio reaches 1, for example 50 of 50. After
        // that, the subscribed event keeps it current.
        warpActive.SetActive((GameData.warpData.currentGauge / (float)GameData.warpData.warpFull) >= 1.0f);

        DataClass.Instance.OnFleetWarpGaugeStateChange.OnAction += UpdateWarpActive;

        // Each opening starts without a chosen map point, so Move returns early and Warp warns
        // until the map is tapped.
        warpPointer.gameObject.SetActive(false);

        if (MovePointUpdate.movePointObj != null && MovePointUpdate.movePointObj.activeSelf)
        {
            movePointTrans.gameObject.SetActive(true);
            isMovePointDisplayed = true;
        }
        else
        {
            movePointTrans.gameObject.SetActive(false);
            isMovePointDisplayed = false;
        }
    }

    void OnDisable()
    {
        if (!StartFlag.isStart)
        {
            return;
        }

        DataClass.Instance.OnFleetWarpGaugeStateChange.OnAction -= UpdateWarpActive;
    }

    void UpdateWarpActive(bool isActive)
    {
        warpActive.SetActive(isActive);
    }
	
	// Update is called once per frame
	void Update () 
    {

        // Dividing by the zoom keeps these icons the same size on screen: at zoom 2 the centre
        // marker is 50, and at zoom 0.5 it is 200.
        centerTrans.localScale = Vector3.one * (100 / contents.localScale.x);
        warpPointer.localScale = Vector3.one * (100 / contents.localScale.x);
        playerDirTrans.localScale = Vector3.one * (2 / contents.localScale.x);
        movePointTrans.localScale = Vector3.one * (2 / contents.localScale.x);

        if (GameData.playerFleet != null)
        {
            // The fleet's yaw is applied, negated, as a Z rotation, so the arrow turns with the
            // fleet on the flat map.
            playerDirTrans.localEulerAngles = new Vector3(0, 0, -GameData.playerFleet.localEulerAngles.y);
        }

        // update ui
        UpdateUI();
        
    }

    public void ButtonAct_MapPoint()
    {
		
		if (Application.isEditor) {
			
			// Takes the camera's local Z distance as the depth for the screen-to-world conversion,
			// then removes the contents offset and zoom so the tap lands in map units, the same
			// space as the icons.
			currentPosition = Input.mousePosition;
			currentPosition.z = Mathf.Abs(uiCam.transform.localPosition.z);
			mouseclickPosition = (uiCam.ScreenToWorldPoint(currentPosition) - contents.localPosition) / contents.localScale.x;
			mouseclickPosition.z = 0.0f;
			
		} else {
			currentPosition = Input.mousePosition;
			currentPosition.z = Mathf.Abs(uiCam.transform.localPosition.z);
			mouseclickPosition = (uiCam.ScreenToWorldPoint(currentPosition) - contents.localPosition) / contents.localScale.x;
			mouseclickPosition.z = 0.0f;
		}

        warpPointer.localPosition = mouseclickPosition;
        warpPointer.gameObject.SetActive(true);
    }

    public void ButtonAct_ZoomIn()
    {
        // Zoom changes in steps of 0.25. From a starting scale of 1.0, the two checks keep it
        // between 0.5 and 2.5.
        if (contents.localScale.x < 2.5f)
        {
            contents.localScale += Vector3.one * (0.25f);
        }
    }

    public void ButtonAct_ZoomOut()
    {
        if (contents.localScale.x > 0.5f)
        {
            contents.localScale -= Vector3.one * (0.25f);
        }
    }

    Vector3 mouseclickPosition;

    /// <summary>
    /// Uses the stored tap position: it is inside when its distance from the ring centre is within
    /// the area radius in map units. A radius of 8000 allows up to 200.
    /// </summary>
    bool IsInnerOfSafeArea(Vector3 pos)
    {
        Vector3 mousePos = mouseclickPosition;

        float sqrDist = Vector3.Distance(areaLine.localPosition, mousePos);

        return sqrDist <= CosmicRuler.Instance.bfArea.GetCurrentRadius() * magnification;
    }

    private void UpdateUI()
    {
        // Without a player fleet there is nothing to centre on, so the minimap closes itself.
        if (GameData.playerFleet == null)
        {
            MenuProvider.Instance.CloseMenu("MenuMinimap");
            return;
        }
		
        currentRadius = CosmicRuler.Instance.bfArea.GetCurrentRadius() * magnification;
        areaLine.localScale = new Vector3(currentRadius, currentRadius, currentRadius);

        currentRadar = GameData.GetRadarScale(false) * magnification;
        radarRangeTrans.localScale = new Vector3(currentRadar, currentRadar, currentRadar);

        // World X/Z offsets from the area centre become map X/Y. A fleet at world offset (400, y,
        // 800) lands at (10, 20).
        currentPosition = (GameData.playerFleet.position - CosmicRuler.Instance.bfArea.myTf.position) * magnification;
        currentPosition = new Vector3(currentPosition.x, currentPosition.z);
        playerTrans.localPosition = currentPosition;

        if (MovePointUpdate.movePointObj != null && MovePointUpdate.movePointObj.activeSelf)
        {
            if (!isMovePointDisplayed)
            {
                movePointTrans.gameObject.SetActive(true);
                isMovePointDisplayed = true;
            }

            moveTargetPosition = (MovePointUpdate.movePointTrans.position - CosmicRuler.Instance.bfArea.myTf.position) * magnification;
            moveTargetPosition = new Vector3(moveTargetPosition.x, moveTargetPosition.z);
            movePointTrans.localPosition = moveTargetPosition;
            // Points the move icon at the player icon. The arrow length scales with world distance
            // and zoom: 1000 units × factor 1 × zoom 1 × 0.1 gives 100.
            movePointTrans.LookAt(playerTrans);

            float distance = Vector3.Distance(GameData.playerFleet.position, MovePointUpdate.movePointTrans.position);
            
            moveTargetArrowSpr.size = new Vector2(moveTargetArrowSpr.size.x, distance * moveTargetArrowScaleFactor * contents.localScale.x * 0.1f);
        }
        
        // Hides the icon only on the change to having no active move point.
        if (MovePointUpdate.movePointObj == null || !MovePointUpdate.movePointObj.activeSelf)
        {
            if (isMovePointDisplayed)
            {
                movePointTrans.gameObject.SetActive(false);
                isMovePointDisplayed = false;
            }
        }

        // Missing icons are instantiated under parentTrans and surplus ones are hidden, so icon
        // index i always matches map point i.
        trackingCount = GameData.CountMapPoint();

        if (trackingCount > 0)
        {

            if (trackingCount > points.Count)
            {
                for (int i = points.Count; i < trackingCount; i++)
                {
                    Transform nextTrans = GameObject.Instantiate(trackingPointPref);
                    nextTrans.SetParentAndReset(parentTrans, true, true, true);
                    points.Add(nextTrans.GetComponent<PointerUI>());
                }
            }
            else if (trackingCount < points.Count)
            {
                for (int i = trackingCount; i < points.Count; i++)
                {
                    points[i].SetActive(false);
                }
            }

            for (int i = 0; i < trackingCount; i++)
            {
                // Each visible map point is placed with the same world-to-map conversion as the
                // player and given its point type; invisible ones are hidden.
                if (GameData.GetMapPoint(i) != null)
                {

                    if (GameData.GetMapPoint(i).isVisible)
                    {
                        points[i].SetActive(true);

                        currentPosition = (GameData.GetMapPoint(i).GetTransform().position - CosmicRuler.Instance.bfArea.myTf.position) * magnification;
                        currentPosition = new Vector3(currentPosition.x, currentPosition.z);
                        points[i].tf.localPosition = currentPosition;
                        
                        points[i].SetPointType(GameData.GetMapPoint(i).GetPointType());


                        // A type 2 point whose transform has a FortressManager also gets its icon
                        // linked to that fortress's damage data.
                        if (GameData.GetMapPoint(i).GetPointType() == 2)
                        {
                            Transform enemyTf = GameData.GetMapPoint(i).GetTransform();
                            if (enemyTf != null)
                            {
                                FortressManager enemyFortress = enemyTf.GetComponent<FortressManager>();
                                if (enemyFortress != null)
                                {
                                    points[i].LinkToSpaceShipDamage(enemyFortress.fortressSSD);
                                }
                            }
                        }
                    }
                    else
                    {
                        points[i].SetActive(false);
                    }
                }
            }

        }

    }

    public void ButtonAct_Close()
    {
        MenuProvider.Instance.CloseMenu("MenuMinimap");
    }

    public void ButtonAct_Help()
    {
    }

    /// <summary>
    /// Acts only after a map tap. It converts the tap back to world space by dividing by
    /// magnification and adding the area centre's X/Z, so map (10, 20) with the centre at the
    /// origin becomes world (400, 0, 800). That point is used as both the move point and the
    /// target.
    /// </summary>
    public void ButtonAct_Move()
    {
        if (!warpPointer.gameObject.activeSelf)
        {
            return;
        }

        mouseclickPosition = (mouseclickPosition / magnification) + new Vector3(CosmicRuler.Instance.bfArea.myTf.position.x, CosmicRuler.Instance.bfArea.myTf.position.z, 0f);
		
        GameData.playerFleet.GetComponent<BattleShipController>().SetMovePoint(new Vector3(mouseclickPosition.x, 0, mouseclickPosition.y));
        GameData.playerFleet.GetComponent<BattleShipController>().SetTarget(new Vector3(mouseclickPosition.x, 0, mouseclickPosition.y));
		GameData.isFleetDrag = false;
        MenuProvider.Instance.CloseMenu("MenuMinimap");
    }

    public void ButtonAct_Warp()
    {
        // The checks run in order: a full gauge, then a chosen point, then the point lying inside
        // the area radius. The first check that fails shows its warning, and nothing is spent.
        if (GameData.warpData.currentGauge < GameData.warpData.warpFull)
        {
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get("warpX"), "warning");
            return;
        }
        else if (!warpPointer.gameObject.activeSelf)
        {
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get("warpX3"), "warning");
            return;
        }
        else if (!IsInnerOfSafeArea(mouseclickPosition))
        {
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get("warpX2"), "warning");
            return;
        }

        // spend
        GameData.warpData.ConsumeWarpGauge(false);
        GameData.playerFleet.GetComponent<BattleShipController>().OffMoveTarget();

        // The gauge is already spent and the move target cleared before this step, which uses the
        // same map-to-world conversion as Move.
        mouseclickPosition = (mouseclickPosition / magnification) + new Vector3(CosmicRuler.Instance.bfArea.myTf.position.x, CosmicRuler.Instance.bfArea.myTf.position.z, 0f);
        GameData.playerFleet.GetComponent<SpaceFleetDataManager>().WarpSpaceShip(new Vector3(mouseclickPosition.x, 0, mouseclickPosition.y));
        MenuProvider.Instance.CloseMenu("MenuMinimap");
    }

    /// <summary>
    /// Closes this menu by its transform.
    /// </summary>
    void BackEvent()
    {
        MenuProvider.Instance.CloseMenu(transform);
    }

}
