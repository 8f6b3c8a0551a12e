/*
 * Shows a reward-package dialog. Init fills in the thank-you text, the package sprite and the gem
 * amount for package 1 to 4, and stores a close callback. Open replays a DOTween pop-in: the
 * anchor scales from its start scale to 1, then the effect sprite appears, grows and changes
 * color, and it hides again when the sequence ends. The button handler runs the callback and then
 * asks MenuProvider to destroy the menu. Close either destroys the object or deactivates it,
 * depending on isInstanceDlg.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 보상 상자 받기
/// </summary>
public class MenuDialogueGetPackage : MonoBehaviour, IMenu
{
    /// <summary>
    /// When true, Close destroys the GameObject; when false, Close only deactivates it, so the same
    /// instance can be opened again.
    /// </summary>
    [SerializeField]
    public bool isInstanceDlg = false;
    [SerializeField]
    public AnimProperty animProp;

    /// <summary>
    /// These are the tween settings from the Inspector: sTime is the length of the anchor pop, and
    /// eTime is the length shared by the effect's scale and color tweens.
    /// </summary>
    [System.Serializable]
    public struct AnimProperty
    {
        public Transform anchor;
        public Vector3 anchorStartScale;

        public Transform effect;
        /// <summary>
        /// This is hidden from the Inspector because Open looks it up again from the effect
        /// Transform on each call.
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
    private Sequence animSeq;

    public Text contentsTextUI;
    public SpriteRenderer packageSpr;

    public Text gemNumText;


    //---------------------------
    private int _menuStateNum = 0;

    public int GetMenuState()
    {
        return _menuStateNum;
    }

    /// <summary>
    /// 뷰를 연다.
    /// </summary>
    public void Open()
    {
        //============================
        if (animSeq != null)
        {
            // Killing the old sequence stops a half-finished run from driving the same transforms
            // while the new one plays.
            animSeq.Kill();
        }
        animProp.effectRenderer = animProp.effect.GetComponent<SpriteRenderer>();
        animSeq = DOTween.Sequence();
        // The anchor scale, effect color, effect scale and effect visibility are reset, so each
        // Open starts from the same state wherever the last run stopped.
        animProp.anchor.localScale = animProp.anchorStartScale;
        animProp.effectRenderer.color = animProp.effecStartColor;
        animProp.effect.localScale = Vector3.one;
        animProp.effect.gameObject.SetActive(false);

        // SetUpdate(true) makes the sequence run independent of Time.timeScale, so it still plays
        // while the game is paused.
        animSeq.Append(animProp.anchor.DOScale(1.0f, animProp.sTime)).SetEase(animProp.popEase).AppendCallback(() =>
        {
            animProp.effect.gameObject.SetActive(true);
        } ).SetUpdate(true);

        animSeq.Append(animProp.effect.DOScale(animProp.effectEndScale, animProp.eTime))
            .SetEase(animProp.effectEase)
            .Join(animProp.effectRenderer.DOColor(animProp.effectEndColor, animProp.eTime))
            .SetEase(animProp.ColorEase);
        animSeq.OnComplete(() =>
        {
            animProp.effect.gameObject.SetActive(false);
        });

        animSeq.Play();
        //============================
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 뷰를 닫는다.
    /// </summary>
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
    public void SwitchState(string stateName)
    {
    }

    //=========================================
    private System.Action _callback;   //닫기버튼.
    public void Init(int packageNum, System.Action callback)
    {
        //DATA 정보 등록.
        _callback = callback;

        //정보 입력 UI에.
        contentsTextUI.text = "THANK YOU!\n YOU'VE GOT PACKAGE ITEM "+ packageNum;
        // The sprite key is "package" plus the number, so package 3 loads "package3".
        packageSpr.sprite = SpriteProvider.GetSprite("package"+ packageNum);

    


        // 보상 받을 젬 얼마 받는지
        switch (packageNum)
        {
            // Each package number reads the first entry of its own reward list, and numbers
            // outside 1 to 4 leave gemNumText unchanged. N0 adds digit grouping, so 2500 shows as
            // "x 2,500" under an English culture.
            case 1:
                gemNumText.text = string.Format("x {0:N0}", AppData.Instance.packageShipReward[0].rewardNum);
            break;
            case 2:
                gemNumText.text = string.Format("x {0:N0}", AppData.Instance.packageCrewReward[0].rewardNum);
                break;
            case 3:
                gemNumText.text = string.Format("x {0:N0}", AppData.Instance.packageMineReward[0].rewardNum);
                break;
            case 4:
                gemNumText.text = string.Format("x {0:N0}", AppData.Instance.packageGrowthReward[0].rewardNum);
                break;
        }
    }

    //==========================================
    private void OnEnable()
    {
        
    }
    private void OnDisable()
    {
        // The state goes back to 0 each time the object is deactivated, including by Close.
        _menuStateNum = 0;
    }
    //============================================
    public void ButtonActSelect(int selectNum)
    {
        // The callback runs before the menu is destroyed; selectNum is not read.
        if (_callback != null)
        {
            _callback();
        }
        MenuProvider.Instance.DestroyMenu(transform);
    }
}
