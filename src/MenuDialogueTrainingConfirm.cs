/*
 * Shows the result of a crew skill training. The static Init stores the crew, the result type, the
 * target slot and a callback before the dialog is enabled. OnEnable then plays a sound and fills
 * the icon, name and per-slot texts from those statics. Open runs a DOTween pop-in: the anchor
 * scales up, then an effect flashes. Open also activates the object. ButtonActSelect invokes the
 * stored callback and then asks MenuProvider to destroy the dialog. OnDisable clears _crewData, so
 * Init must run again before each showing, or UpdateUI returns without changing anything.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System;
using UnityEngine;

public class MenuDialogueTrainingConfirm : MonoBehaviour, IMenu
{
    /// <summary>
    /// Shared across every instance of this dialog; written only through Init and read on enable.
    /// </summary>
    public static CrewData _crewData;
    public static int _trainingCompleteType;      // 완료 타입 - 0:등급 상승, 1:레벨 상승

    public SpriteRenderer crewIcon;             //승무원 아이콘
    public TextMesh crewNameText;               //승무원 이름
    public Transform ptcAnchor;
    public Color[] statColor;
    public TextMesh contentsText;
    public static int _trainingTargetSlot;
    public SkillUpSlot[] skillSlot;

    public Transform focusMarkObj;

    public bool isInstanceDlg;
    public AnimProperty animProp;
    Sequence animSeq;
    public static Action _callback;

    int _menuStateNum = 0;
    /// <summary>
    /// In the shown code _menuStateNum is only ever set to 0, so this returns 0.
    /// </summary>
    public int GetMenuState()
    {
        return _menuStateNum;
    }

    public void Open()
    {
        // Killing the previous sequence stops two tweens from fighting over the same transforms
        // when Open is called again mid-animation.
        if (animSeq != null)
        {
            animSeq.Kill();
        }

        // The renderer is fetched on each Open; the field is hidden in the inspector because it is
        // filled here.
        animProp.effectRenderer = animProp.effect.GetComponent<SpriteRenderer>();
        animSeq = DOTween.Sequence();

        animProp.anchor.localScale = animProp.anchorStartScale;
        animProp.effectRenderer.color = animProp.effecStartColor;
        animProp.effect.localScale = Vector3.one;

        animProp.effect.gameObject.SetActive(false);

        // The anchor grows from anchorStartScale to 1 over sTime, then the effect is switched on.
        // SetUpdate(true) on the sequence makes it run on unscaled time, so it plays even with
        // Time.timeScale at 0.
        animSeq.Append(animProp.anchor.DOScale(1, animProp.sTime)).SetEase(animProp.popEase).AppendCallback(() => { animProp.effect.gameObject.SetActive(true); }).SetUpdate(true);
        // Join makes the effect's scale and colour tweens run together over the same eTime.
        animSeq.Append(animProp.effect.DOScale(animProp.effectEndScale, animProp.eTime)).SetEase(animProp.effectEase)
            .Join(animProp.effectRenderer.DOColor(animProp.effectEndColor, animProp.eTime)).SetEase(animProp.ColorEase);

        // The effect is hidden again once the whole sequence finishes.
        animSeq.OnComplete(() => { animProp.effect.gameObject.SetActive(false); });

        animSeq.Play();

        // Activating the object fires OnEnable, which plays the sound and fills the UI.
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        // Either path ends in OnDisable, which clears _crewData.
        if (this.isInstanceDlg)
            Destroy(this.gameObject);
        else
            this.gameObject.SetActive(false);
    }

    public void SwitchState(string stateName)
    {

    }



    /// <summary>
    /// Must be called before the dialog is enabled, because OnEnable reads these values right away.
    /// </summary>
    public static void Init(CrewData crewData, int trainingCompleteType, int trainingTargetSlot, Action callback)
    {
        _crewData = crewData;
        _trainingCompleteType = trainingCompleteType;
        _trainingTargetSlot = trainingTargetSlot;
        _callback = callback;
    }

    private void OnEnable()
    {
        DCUtility.soundPopAtOrigin("levelUp", false);

        UpdateUI();
    }

    void OnDisable()
    {
        _crewData = null;
        _menuStateNum = 0;
    }

    public void ButtonActSelect(int selectNum)
    {
        // The callback runs before the dialog is destroyed, while _crewData is still set.
        if (_callback != null)
            _callback();
        MenuProvider.Instance.DestroyMenu(this.transform);
    }

    void UpdateUI()
    {
        if (_crewData == null)
            return;

        // The icon loads asynchronously; OnLoadEnd assigns it when ready.
        CrewConst constCrewData = ConstData<CrewConst>.dict[_crewData.crewId];
        //Crew Icon Load
        constCrewData.crewIconRsc.LoadAsync(OnLoadEnd, "parts");


        //crewNameText
        crewNameText.text = string.IsNullOrEmpty(_crewData.crewUname) ?
        Localization.Get(constCrewData.crewDefaultName).ToUpper() : _crewData.crewUname;

        // 승급 == 0, 레벨 업 == 1
        contentsText.text = _trainingCompleteType == 0 ? Localization.Get("skillGradeUp").ToUpper() : Localization.Get("skillLvUp").ToUpper();

        // skills is indexed by the slot index, so the crew needs at least as many skills as there
        // are slots.
        for (int i = 0; i < skillSlot.Length; i++)
        {
            CrewSkillData skillData = _crewData.skills[i];
            CrewSkillConst constSkillData = ConstData<CrewSkillConst>.dict[skillData.skillId];

            // 스킬 아이콘
            skillSlot[i].skillIcon.sprite = constSkillData.skillIcon;
            // Moves the particle anchor to the target slot, whatever slot i is.
            ptcAnchor.position = skillSlot[_trainingTargetSlot].anchor.position;
            if (i == _trainingTargetSlot) // D1~C1 변경칸 일때
            {
                // 승급 == 0, 레벨 업 == 1
                if (_trainingCompleteType == 0)
                {
                    // Shows the grade one step below skillData.grade, then the current grade name,
                    // separated by spaces.
                    skillSlot[i].skillGradeText.text = string.Format("{0}    {1}", CrewSkillData.GetGradeName(skillData.grade - 1), skillData.GetGradeName());
                    skillSlot[i].skillGradeText.color = statColor[1];
                }
                else
                {
                    // Example: Level 4 shows "4    5". In level-up mode the other slots also show
                    // Level + 1.
                    skillSlot[i].skillGradeText.text = string.Format("{0}    {1}", skillData.levelExp.Level, skillData.levelExp.Level + 1);
                    skillSlot[i].skillGradeText.color = statColor[1];
                }

                // Only the target slot gets the arrow, and the focus mark moves onto it.
                skillSlot[i].arrowMarkObj.SetActive(true);
                focusMarkObj.position = skillSlot[i].anchor.position;
            }
            else
            {
                // 승급 == 0, 레벨 업 == 1
                skillSlot[i].skillGradeText.text =  _trainingCompleteType == 0 ? skillData.GetGradeName() : (skillData.levelExp.Level + 1).ToString();
                skillSlot[i].arrowMarkObj.SetActive(false);
                skillSlot[i].skillGradeText.color = statColor[0];
            }
        }


    }

    /// <summary>
    /// "as Sprite" gives null when the loaded object is not a Sprite, which leaves the icon empty.
    /// </summary>
    void OnLoadEnd(string path, UnityEngine.Object spr)
    {
        try
        {
            crewIcon.sprite = spr as Sprite;
        }
        catch (Exception e)
        {

        }
    }

    /// <summary>
    /// Targets, scales, colours, durations and eases that Open feeds into the pop-in sequence.
    /// </summary>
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
    /// <summary>
    /// Scene references for one skill row; the array order matches the crew's skills list.
    /// </summary>
    [Serializable]
    public struct SkillUpSlot
    {
        public Transform anchor;
        public SpriteRenderer skillIcon;
        public TextMesh skillGradeText;
        public GameObject arrowMarkObj;
    }
}
