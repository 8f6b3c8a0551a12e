/*
 * A dialog with a cost and a callback that plays the shared pop animation on Open. At Init it
 * picks one of two button layouts, depending on whether an ad video is ready. The yes and no
 * labels both show the same cost. Choosing 1 runs the callback but leaves the dialog open, while
 * any other choice also destroys it through MenuProvider.
 */
using UnityEngine;
using DG.Tweening;

public class MenuDialogueGameOverAgain : MonoBehaviour , IMenu {

    // 메세지 파싱
    public bool isInstanceDlg = false;

    // 애니
    [System.Serializable]
    public struct AnimProperty
    {
        public Transform anchor;
        public Vector3 anchorStartScale;
        public Transform effect;
        [HideInInspector]
        public SpriteRenderer effectRenderer;
        public Color effecStartColor;
        public Color effectEndColor;
        public Vector3 effectEndScale;
        public float sTime;
        public float eTime;
        public Ease popEase;
        public Ease effectEase;
        public Ease ColorEase;
    }
    public AnimProperty animProp;
    Sequence animSeq;

    // 이벤트
    public TextMesh contentsText;
    public UnityEngine.UI.Text contentsTextUI;
    public TextMesh yesText;
    public TextMesh noText;
    System.Action<int> _callback;

    // 메뉴 상태
    int _menuStateNum = 0;

    //unityads
    public DCTab selectButtonType;

    // 메뉴 상태 리턴
    public int GetMenuState()
    {
        return _menuStateNum;
    }

    // 메뉴 열기
    public void Open()
    {
        // 킬
        if(animSeq != null)
        {
            animSeq.Kill();
        }

        // The effect is reset before the sequence is built, so reopening replays from its start
        // state.
        animProp.effectRenderer = animProp.effect.GetComponent<SpriteRenderer>();
        animSeq = DOTween.Sequence();
        animProp.anchor.localScale = animProp.anchorStartScale;
        animProp.effectRenderer.color = animProp.effecStartColor;
        animProp.effect.localScale = Vector3.one;
        animProp.effect.gameObject.SetActive(false);
        // This runs on unscaled time via SetUpdate(true), like the other dialogs.
        animSeq
            .Append(animProp.anchor.DOScale(1.0f, animProp.sTime)).SetEase(animProp.popEase)
            .AppendCallback(() =>{
                animProp.effect.gameObject.SetActive(true);
            })
            .SetUpdate(true);
        animSeq
            .Append(animProp.effect.DOScale(animProp.effectEndScale, animProp.eTime)).SetEase(animProp.effectEase)
            .Join(animProp.effectRenderer.DOColor(animProp.effectEndColor, animProp.eTime)).SetEase(animProp.ColorEase)
            .OnComplete(()=> {
                animProp.effect.gameObject.SetActive(false);
            });
        animSeq.Play();

        // 컨텐츠 온/오프
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    // 메뉴 닫기
    public void Close()
    {
        if (isInstanceDlg)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    // 스테이트 변경
    public void SwitchState(string stateName)
    {
    }

    public void Init(string contentsStr, int cost, System.Action<int> callback)
    {
        _callback = callback;

        contentsText.text = contentsStr;
        // Both buttons display the same cost number.
        yesText.text = cost.ToString();
        noText.text = cost.ToString();
        // Tab 0 is chosen when an ad video is ready and tab 1 otherwise. The check happens only at
        // Init, so a later change in readiness is not reflected.
        if ( ADSController.IsVideoReady() )
        {
			selectButtonType.TabSelect(0);
        }
        else
        {
			selectButtonType.TabSelect(1);
        }

    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        _menuStateNum = 0;
    }

    public void ButtonActSelect(int selectNum)
    {
        if(_callback != null)
        {
            _callback(selectNum);
        }
        // After choice 1 the dialog stays up until some other call closes or destroys it.
        if (selectNum == 1)
        {
            return;
        }
        else
        {
            MenuProvider.Instance.DestroyMenu(transform);
        }
    }
}
