/*
 * Pops a ship-destroyed message in and out with DOTween scale tweens, and tracks progress in a
 * small state number that IMenu callers read through GetMenuState. Open sets the state to 3, and
 * it becomes 2 when the message tween finishes. Close sets 1, and when its message tween finishes
 * the state becomes 0 and the object is deactivated. Enabling the object starts Open, and
 * disabling it resets the state to 0.
 */
using UnityEngine;
using DG.Tweening;

public class MeneMsgShipDestroy : MonoBehaviour, IMenu
{
    //Animation settings
    public Transform iconAnchor;
    public Transform msgAnchor;

    public Transform[] bgHexa;
    public float hexaInterval;

    public float iconPopDelay;
    public float msgPopDelay;

    public Ease easeType;

    /// <summary>
    /// The state is 0 when closed, 1 while closing, 3 while opening and 2 once open. Open acts only
    /// below 2 and Close only above 1, so a repeated call in the same phase is ignored.
    /// </summary>
    private int _menuStateNum = 0;

    public int GetMenuState()
    {
        return _menuStateNum;
    }

    public void Open()
    {
        if (_menuStateNum < 2)
        {
            int currentState = _menuStateNum;

            _menuStateNum = 3;
            DOTween.Kill(iconAnchor);
            DOTween.Kill(msgAnchor);
            
            for (int i = 0; i < bgHexa.Length; i++)
            {
                DOTween.Kill(bgHexa[i]);
            }

            // The pieces snap to zero scale first only when starting from fully closed. When Open
            // interrupts a close, they grow from their current size, and killing the close tweens
            // also cancels the pending deactivation.
            if(currentState < 1)
            {
                iconAnchor.localScale = Vector3.zero;
                msgAnchor.localScale = Vector3.zero;

                for (int i = 0; i < bgHexa.Length; i++)
                {
                    bgHexa[i].localScale = Vector3.zero;
                }
            }
            
            iconAnchor.DOScale(100f, 0.2f).SetDelay(iconPopDelay).SetEase(easeType);
            msgAnchor.DOScale(1.0f, 0.2f).SetDelay(msgPopDelay).SetEase(easeType).OnComplete(() => _menuStateNum = 2);
            
            for (int i = 0; i < bgHexa.Length; i++)
            {
                bgHexa[i].DOScale(100.0f, 0.2f).SetDelay(i*hexaInterval).SetEase(easeType);
            }

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

        }

    }

    public void Close()
    {
        if (_menuStateNum > 1)
        {
            _menuStateNum = 1;

            DOTween.Kill(iconAnchor);
            DOTween.Kill(msgAnchor);

            for (int i = 0; i < bgHexa.Length; i++)
            {
                DOTween.Kill(bgHexa[i]);
            }

            iconAnchor.DOScale(0f, 0.15f).SetDelay(iconPopDelay).SetEase(easeType);
            msgAnchor.DOScale(0.0f, 0.15f).SetDelay(msgPopDelay).SetEase(easeType).
                OnComplete(() =>
            {
                _menuStateNum = 0;
                gameObject.SetActive(false);
            });

            for (int i = 0; i < bgHexa.Length; i++)
            {
                bgHexa[i].DOScale(1.0f, 0.15f).SetDelay(i * 0.05f).SetEase(easeType);
            }
            
        }
    }

    public void SwitchState(string stateName)
    {

    }

    void OnEnable()
    {
        Open();
    }

    void OnDisable()
    {
        _menuStateNum = 0;
    }

}
