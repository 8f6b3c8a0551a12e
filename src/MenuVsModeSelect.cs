/*
 * Slides a panel in along local Z from 1500 units back, and out again, with DOTween. It uses the
 * same 0 to 3 state numbers and Open/Close guards as the other menus. It also shows a tip on the
 * first open, tracked by a stored flag.
 */
using UnityEngine;
using DG.Tweening;

public class MenuVsModeSelect : MonoBehaviour, IMenu 
{
    //Animation settings
    public Transform anchorTrans;

    public float animTime;
    public Ease easeType;

    private int _menuStateNum = 0;

    public int GetMenuState()
    {
        return _menuStateNum;
    }

    public void Open()
    {
        if (_menuStateNum < 2)
        {

            _menuStateNum = 3;

            DOTween.Kill(anchorTrans);
            // Moves the panel 1500 units back along its own Z axis, so the tween has a path back
            // to local Z 0.
            anchorTrans.SetPositionAndRotation(anchorTrans.TransformPoint(new Vector3(0.0f, 0.0f, -1500.0f)), anchorTrans.rotation);
            anchorTrans.DOLocalMoveZ(0.0f, animTime).SetEase(easeType).OnComplete(() => _menuStateNum = 2);

            if (!gameObject.activeSelf)
            {
				
                gameObject.SetActive(true);
                
            }

        }
		
		UserData ud = DataClass.Instance.userData;
		
		// This check runs on every Open call, even one the state guard ignored. The tip appears
		// only while the flag is 0, and setting the flag to 1 stops any repeat.
		int showCount = FlagData.GetFlag("pvp");
		if(showCount == 0) {
			MenuProvider.Instance.OpenTip("tip-pvp");
			FlagData.SetFlag("pvp", 1);
		}
		
    }

    public void Close()
    {
        if (_menuStateNum > 1)
        {
            _menuStateNum = 1;

            DOTween.Kill(anchorTrans);
            anchorTrans.DOLocalMoveZ(-1500.0f, animTime).SetEase(easeType).OnComplete(() =>{_menuStateNum = 0; gameObject.SetActive(false);});
        }
    }

    public void SwitchState(string stateName)
    {

    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
        _menuStateNum = 0;
    }

}
