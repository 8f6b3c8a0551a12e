/*
 * Slides the menu in from below and out upward with DOTween, tracking the state in _menuStateNum:
 * 0 hidden, 3 opening, 2 open, 1 closing. Open acts only from 0 or 1 and Close only from 2 or 3.
 * Each also drives the linked naviMenu's IMenu.
 */
using UnityEngine;

using DG.Tweening;

public class MenuOption : MonoBehaviour, IMenu
{
    public GameObject naviMenu;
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
		naviMenu.GetComponent<IMenu>().Open();
		if (_menuStateNum < 2) {
			_menuStateNum = 3;
			// Killing the running tween first lets Open interrupt a half-done close, whose
			// OnComplete would otherwise reset the state to 0 and deactivate the object.
			DOTween.Kill (anchorTrans);
            anchorTrans.SetLocalPosition(new Vector3(0,-900,-300));
            anchorTrans.DOLocalMove (Vector3.zero, animTime).SetEase(easeType).OnComplete(
				() => {
					_menuStateNum = 2;
				}
			);
			if( !gameObject.activeSelf )
				gameObject.SetActive (true);
		}
	}

	public void Close()
	{
		if (_menuStateNum > 1) {
			naviMenu.GetComponent<IMenu>().Close();
			_menuStateNum = 1;
			DOTween.Kill (anchorTrans);
            anchorTrans.DOLocalMove(new Vector3(0,900,-300), animTime).SetEase(easeType).OnComplete(
				() => {
					_menuStateNum = 0;
					gameObject.SetActive (false);
				}
            );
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
