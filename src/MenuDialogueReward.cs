/*
 * Shows a yes/no reward dialog with a content text, two button labels, and either one cost or an
 * array of costs, and animates it in through Open. Init records in costType which cost display is
 * in use. When option 0 is chosen, ButtonActSelect reads costType and adds that cost to the user
 * data, then hands the choice to the callback and destroys the menu. Close destroys or deactivates
 * the object depending on isInstanceDlg.
 */
using System;
using DG.Tweening;
using UnityEngine;


/// <summary>
/// 보상 다이얼로그 뷰
/// </summary>
public class MenuDialogueReward : MonoBehaviour, IMenu
{
    [SerializeField]
    public bool isInstanceDlg = false;
    [SerializeField]
    public AnimProperty animProp;

    [Serializable]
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
    private Sequence animSeq;

    //---------------------------------------------------------------
    private Action<int> _callback;

    [Header("--컨텐츠 텍스트--")]
    public TextMesh contentsText;

    [Header("--Yes버튼 텍스트--")]
    public TextMesh yesText;

    [Header("--No 버튼 텍스트--")]
    public TextMesh noText;

    [Header("--비용--")]
    public DCCostArrayUI _costArr;
    public DCCostUI _cost;

    /// <summary>
    /// Each Init overload sets this: 1 means _costArr holds the amount and 0 means _cost does.
    /// ButtonActSelect uses it to choose which one to add.
    /// </summary>
    private int costType = 0;    //1이 배열, 0이 일반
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
            animSeq.Kill();
        }
        // The renderer is fetched again on each Open so that it matches the current effect
        // Transform.
        animProp.effectRenderer = animProp.effect.GetComponent<SpriteRenderer>();
        animSeq = DOTween.Sequence();
        animProp.anchor.localScale = animProp.anchorStartScale;
        animProp.effectRenderer.color = animProp.effecStartColor;
        animProp.effect.localScale = Vector3.one;
        animProp.effect.gameObject.SetActive(false);

        // SetUpdate(true) lets the sequence play independent of Time.timeScale.
        animSeq.Append(animProp.anchor.DOScale(1.0f, animProp.sTime)).SetEase(animProp.popEase).AppendCallback(() =>
        {
            animProp.effect.gameObject.SetActive(true);
        }).SetUpdate(true);

        animSeq.Append(animProp.effect.DOScale(animProp.effectEndScale, animProp.eTime))
            .SetEase(animProp.effectEase)
            .Join(animProp.effectRenderer.DOColor(animProp.effectEndColor, animProp.eTime))
            .SetEase(animProp.ColorEase);
        // The effect is hidden once the whole sequence ends, so it is only visible during its
        // grow-and-fade phase.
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
    public void Init(string contentsStr, string yesStr, string noStr, DCCost[] costArr, Action<int> callback)
    {

        //DATA 정보 등록.
        _callback = callback;

        //정보 입력.
        contentsText.text = contentsStr;
        yesText.text = yesStr;
        noText.text = noStr;
        // This marks the array display as the one holding the cost. This overload does not reset
        // _cost.
        costType = 1;
        _costArr.Cost = costArr;
    }

    public void Init(string contentsStr, string yesStr, string noStr, DCCost cost, Action<int> callback)
    {
        _callback = callback;
        contentsText.text = contentsStr;
        yesText.text = yesStr;
        noText.text = noStr;
        costType = 0; 
        // The array display is cleared so that only the single cost is shown.
        _costArr.Clear();
        _cost.Cost = cost;
    }
    
    //==========================================
    private void OnEnable()
    {
       
    }
    private void OnDisable()
    {
        _menuStateNum = 0;
    }
    //============================================
    public void ButtonActSelect(int selectNum)
    {
        if (_callback != null)
        {
            // Option 0 grants the cost, and only when a callback was given. Any other option just
            // forwards the choice.
            if(selectNum ==0)
            {
                if(costType ==0)
                {
                    DataClass.Instance.userData.AddCost(_cost.Cost);
                }
                else
                {
                    DataClass.Instance.userData.AddCost(_costArr.Cost);
                }
            }
            _callback(selectNum);
        }
        // The menu is destroyed whether or not a callback exists.
        MenuProvider.Instance.DestroyMenu(transform);
    }
}
