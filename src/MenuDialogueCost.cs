/*
 * A confirm dialog with a cost. It plays the same pop animation as the plain dialog and shows
 * either a single cost or an array of costs. On the confirm choice it tries to spend that cost
 * from the user data. costType records which Init ran, and ButtonActSelect uses it to choose what
 * to charge. If spending fails, it shows a not-enough dialog and reports choice 1 to the callback
 * instead of 0.
 */
using UnityEngine;
using DG.Tweening;

public class MenuDialogueCost : MonoBehaviour , IMenu {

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
    public TextMesh yesText;
    public TextMesh noText;
    public DCCostArrayUI _costArr;
    public DCCostUI _cost;
    /// <summary>
    /// 0 means charge _cost and 1 means charge _costArr. Only the two Init overloads set it.
    /// </summary>
    int costType = 0;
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
        animProp.effectRenderer = animProp.effect.GetComponent<SpriteRenderer>();
        animSeq = DOTween.Sequence();
        animProp.anchor.localScale = animProp.anchorStartScale;
        animProp.effectRenderer.color = animProp.effecStartColor;
        animProp.effect.localScale = Vector3.one;
        animProp.effect.gameObject.SetActive(false);
        // SetUpdate(true) keeps the pop sequence running on unscaled time.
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

    public void Init(string contentsStr, string yesStr, string noStr, DCCost[] costArr, System.Action<int> callback)
    {
        _callback = callback;
        contentsText.text = contentsStr;
        yesText.text = yesStr;
        noText.text = noStr;
        // This overload leaves _cost as it was; costType 1 keeps ButtonActSelect from charging it.
        costType = 1;
        _costArr.Cost = costArr;
    }

    public void Init(string contentsStr, string yesStr, string noStr, DCCost cost, System.Action<int> callback)
    {
        _callback = callback;
        contentsText.text = contentsStr;
        yesText.text = yesStr;
        noText.text = noStr;
        costType = 0;
        // Clears the array display so that only the single cost is shown.
        _costArr.Clear();
        _cost.Cost = cost;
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
            // Only choice 0 costs anything; every other choice goes straight to the callback.
            if ( selectNum == 0 )
            {
                // Because of short-circuiting, ConsumeCost runs only in the branch matching
                // costType, so one cost is charged per confirm. Its bool result decides between
                // confirming and the not-enough path.
                if ( (costType == 0 && DataClass.Instance.userData.ConsumeCost(_cost.Cost)) 
                        || (costType == 1 && DataClass.Instance.userData.ConsumeCost(_costArr.Cost)) )
                {
                    _callback(selectNum);
                }
                else
                {
                    if ( costType == 0 )
                    {
                        NotEnoughCredit.PopNotEnoughDlg(_cost.Cost);
                    }
                    else
                    {
                        NotEnoughCredit.PopNotEnoughDlg(_costArr.Cost);
                    }
                    // After a failed payment the callback receives 1 rather than 0, the same value
                    // as the other choice.
                    _callback(1);
                }
            }
            else
            {
                _callback(selectNum);
            }
        }
        // Reached whatever the choice or payment result, and even when no callback is set.
        MenuProvider.Instance.DestroyMenu(transform);
    }
}
