/*
 * A yes/no dialog that plays a pop animation on Open. The anchor scales from a start scale up to
 * 1, then an effect sprite appears, grows and changes color together, and hides again when done.
 * Init sets the texts and an optional callback. ButtonActSelect passes the chosen number to the
 * callback and then asks MenuProvider to destroy the menu. Close either destroys the object or
 * only deactivates it, depending on isInstanceDlg.
 */
using UnityEngine;
using DG.Tweening;

public class MenuDialogue : MonoBehaviour , IMenu {

    // 메세지 파싱
    public bool isInstanceDlg = false;

    // 애니
    [System.Serializable]
    public struct AnimProperty
    {
        public Transform anchor;
        public Vector3 anchorStartScale;
        public Transform effect;
        /// <summary>
        /// Open fills this from the effect's SpriteRenderer, so it does not need to be set in the
        /// Inspector.
        /// </summary>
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
    /// <summary>
    /// Kept so that a second Open can kill a sequence still running before it builds a new one.
    /// </summary>
    Sequence animSeq;

    // 이벤트
    public TextMesh contentsText;
    public UnityEngine.UI.Text contentsTextUI;
    public TextMesh yesText;
    public TextMesh noText;
    System.Action<int> _callback;

    // 메뉴 상태
    int _menuStateNum = 0;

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

        // The effect is reset to its start color, unit scale and hidden state before the sequence
        // is built, so each Open replays from the same start.
        animProp.effectRenderer = animProp.effect.GetComponent<SpriteRenderer>();
        animSeq = DOTween.Sequence();
        animProp.anchor.localScale = animProp.anchorStartScale;
        animProp.effectRenderer.color = animProp.effecStartColor;
        animProp.effect.localScale = Vector3.one;
        animProp.effect.gameObject.SetActive(false);
        // SetUpdate(true) makes the sequence run on unscaled time, so it still plays when
        // timeScale is zero.
        animSeq
            .Append(animProp.anchor.DOScale(1.0f, animProp.sTime)).SetEase(animProp.popEase)
            .AppendCallback(() =>{
                animProp.effect.gameObject.SetActive(true);
            })
            .SetUpdate(true);
        // The effect's scale and color tweens are joined, so they run side by side after the pop
        // and its show callback.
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

    public void Init(string contentsStr, string yesStr, string noStr, System.Action<int> callback = null)
    {
        _callback = callback;

        // Either text target may be absent; whichever one exists receives the message.
        if(contentsText != null)
        {
            contentsText.text = contentsStr;
        }
        if(contentsTextUI != null)
        {
            contentsTextUI.text = contentsStr;
        }
        yesText.text = yesStr;
        noText.text = noStr;
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        _menuStateNum = 0;
    }

    /// <summary>
    /// The callback runs before the destroy request, so it sees selectNum while the dialog still
    /// exists.
    /// </summary>
    public void ButtonActSelect(int selectNum)
    {
        if(_callback != null)
        {
            _callback(selectNum);
        }
        MenuProvider.Instance.DestroyMenu(transform);
    }
}
