/*
 * Drives one in-battle skill button bound to an ActiveSkillButtonData, which pools one skill
 * across several ships. SetActiveSkill binds the data, or hides the button when it gets null.
 * While isUse is set, Update polls the data each frame and shows how many ships are ready and how
 * far the cooldown has run. ButtonAct_Skill spends a charge and fires the effect chosen by skill
 * id. For one second after a press, further presses are ignored. During that second the icon,
 * gauge and active sprite are tinted from red or black back to normal along skillIntervalAnim.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIActiveSkillButton : MonoBehaviour
{
    public SpriteRenderer icon;
    public Image gauge;
    public Image skillMinimumIntervalGauge;
    public GameObject activeObj;
    public SpriteRenderer activeSpr;
    public GameObject skillCountObj;
    public TextMesh numText;
    public Button button;
    public AnimationCurve skillIntervalAnim;

    public Color gaugeNormalColor;
    public Color activeNormalColor;

    private ActiveSkillButtonData skillData;
    /// <summary>
    /// Polling flag: set whenever a charge is spent or data is bound, and cleared once every living
    /// carrier is ready, since nothing changes after that until the next use.
    /// </summary>
    private bool isUse = false;
    private float coolTime = 0;
    private int useCount = 0;
    /// <summary>
    /// The count currently shown. SetButtonCount touches the UI only when this differs, so the
    /// display does not react until the count moves away from 0.
    /// </summary>
    private int skillCount = 0;

    private float lastSkillActiveTime = 0;

    /// <summary>
    /// Written into every bullet this button fires.
    /// </summary>
    private string ID = "PlayerShip";
    private SpaceFleetDataManager ssd;
    /// <summary>
    /// Makes the colour reset after the lockout happen once, not every frame.
    /// </summary>
    private bool intervalOverDisplayInit;

    void Start()
    {
        intervalOverDisplayInit = true;
        icon.color = Color.white;
        lastSkillActiveTime = 0;
        gauge.color = gaugeNormalColor;
        activeSpr.color = activeNormalColor;
    }
    // Update is called once per frame
    void Update()
    {
        // True only within one second after the last press. Example: a press at 10.0 and now 10.25
        // evaluates the curve at 0.25.
        if (lastSkillActiveTime < Time.time && lastSkillActiveTime > Time.time - 1f)
        {
            intervalOverDisplayInit = false;
            float val = skillIntervalAnim.Evaluate((Time.time - lastSkillActiveTime) / 1f);
            icon.color = Color.Lerp(Color.red, Color.white, val);
            gauge.color = Color.Lerp(Color.red, gaugeNormalColor, val);
            activeSpr.color = Color.Lerp(Color.black, activeNormalColor, val);
        }
        else if (!intervalOverDisplayInit)
        {
            intervalOverDisplayInit = true;
            icon.color = Color.white;
            gauge.color = gaugeNormalColor;
            activeSpr.color = activeNormalColor;
        }

        if (isUse && skillData != null && skillData.isActive)
        {
            // useCount is the number of living ships whose cooldown is done. coolTime is the
            // largest progress among ships still cooling.
            useCount = skillData.GetUseSkillCoolTime(out coolTime);
            SetButtonCount(useCount);


            if (useCount > 0)
            {
                gauge.fillAmount = 1;

                // When every living carrier is ready, no later frame can change the result, so
                // polling stops.
                if (useCount == skillData.GetMaxUseSkill())
                {
                    isUse = false;
                }
            }
            else
            {
                // The gauge follows the ship closest to ready, from 0 to 1.
                gauge.fillAmount = coolTime;
            }
        }
    }

    void SetButtonCount(int cnt)
    {
        // The button, highlight and count text change only on a real change of count.
        if (skillCount != cnt)
        {
            skillCount = cnt;

            if (skillCount > 0)
            {
                button.interactable = true;
                activeObj.SetActive(true);
                skillCountObj.SetActive(true);
                numText.text = skillCount.ToString();
            }
            else
            {
                button.interactable = false;
                activeObj.SetActive(false);
                skillCountObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The fleet manager is fetched again on every binding. SkillUseInitValue then restarts the
    /// first ready ship's cooldown through UseSkill and turns polling on.
    /// </summary>
    public void SetActiveSkill(ActiveSkillButtonData skill = null)
    {
        skillData = skill;
        ssd = GameData.playerFleet.GetComponent<SpaceFleetDataManager>();
        if (skillData == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        else
        {
            this.gameObject.SetActive(true);
            UpdateUI();
            SkillUseInitValue();
        }
    }

    void UpdateUI()
    {
        if (skillData == null)
            return;

        icon.sprite = skillData.skillIcon;

        skillCountObj.SetActive(false);
    }

    public void DisabledButton()
    {
        // After UIFleetControl finds no living carrier, this makes presses be rejected and makes
        // Update stop polling.
        skillData.isActive = false;
        SkillUseInitValue();
    }

    public void ButtonAct_Skill()
    {
        // One-second lockout after the last successful press, checked before anything else.
        if (Time.time < lastSkillActiveTime + 1f)
            return;

        if (skillData == null || !skillData.isActive || skillCount < 1)
        {
            return;
        }
        // The charge is spent before firing. lastSkillActiveTime is set afterwards, so the lockout
        // and tint start from this frame.
        SkillUseInitValue();
        FireSkill();

        lastSkillActiveTime = Time.time;
    }

    void SkillUseInitValue()
    {
        skillData.UseSkill();
        isUse = true;
        // When no charge is left after spending, the button is disabled now rather than on
        // Update's next count change.
        if (skillData.GetUseSkillCoolTime(out coolTime) <= 0)
        {
            activeObj.SetActive(false);
            this.GetComponent<Button>().interactable = false;
        }
    }

    void FireSkill()
    {
        Transform t;
        Bullet bullet;
        Targetter targetter;
        Transform trans;
        // Ids not listed here, and "RadarActive", do nothing beyond the charge already spent.
        switch (skillData.partsSkillId)
        {
            case "NuclearGen":
                DCUtility.SoundPopAtOrigin("missile-shot", false);
                // The first carrier that still has a transform. With none, nothing is fired, but
                // the charge is already gone.
                trans = skillData.GetTransBySkill();

                if (trans == null)
                    return;

                targetter = GameData.playerFleet.GetComponentInChildren<Targetter>();
                // With a lock, the shot aims from the launcher toward the target; a null target
                // falls back to the launcher's own rotation.
                if (targetter.CheckLockonTF(out t))
                {
                    Quaternion q = Quaternion.identity;

                    if (t == null)
                        q = trans.rotation;
                    else
                        q = Quaternion.LookRotation(t.position - trans.position);

                    t = PoolManagerUtility.Spawn("bullet", DCResourceProvider.Load<GameObject>("millileB002"), trans.position, q, null, false);
                }
                else
                    t = PoolManagerUtility.Spawn("bullet", DCResourceProvider.Load<GameObject>("millileB002"), trans.position, trans.rotation, null, false);

                PartsSkillConst pConst = ConstData<PartsSkillConst>.dict[skillData.partsSkillId];

                bullet = t.GetComponent<Bullet>();
                bullet.ID = ID;
                bullet.UID = trans.GetComponent<SpaceShipDamage>().UID;
                // Example: average attack 200, statDisplayWeight 50 and average magnitude 1.2 give
                // 200 × 1.5 × 1.2 = 360, truncated to an int.
                bullet.atk = (int)(skillData.GetDamage() * (pConst.statDisplayWeight * 0.01f + 1f) * skillData.GetAvgMagnitude());
                bullet.teamType = ssd.teamType;

                // Pushes the bullet 40 units along its facing, and the muzzle flash is spawned at
                // that new point.
                t.transform.Translate(Vector3.forward * 40);

                PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("missileFire"), t.position, t.rotation);
                break;

            case "EmpGen":

                DCUtility.SoundPopAtOrigin("emp-shot", false);
                trans = skillData.GetTransBySkill();

                if (trans == null)
                    return;

                targetter = GameData.playerFleet.GetComponentInChildren<Targetter>();
                if (targetter.CheckLockonTF(out t))
                {
                    Quaternion q = Quaternion.identity;

                    if (t == null)
                        q = trans.rotation;
                    else
                        q = Quaternion.LookRotation(t.position - trans.position);

                    t = PoolManagerUtility.Spawn("bullet", DCResourceProvider.Load<GameObject>("millileB001"), trans.position, q, null, false);
                }
                else
                    t = PoolManagerUtility.Spawn("bullet", DCResourceProvider.Load<GameObject>("millileB001"), trans.position, trans.rotation, null, false);

                pConst = ConstData<PartsSkillConst>.dict[skillData.partsSkillId];

                bullet = t.GetComponent<Bullet>();
                bullet.ID = ID;
                bullet.UID = trans.GetComponent<SpaceShipDamage>().UID;
                // Unlike NuclearGen, ship attack plays no part here. Example: magnitude 1.5 ×
                // weight 20 = 30.
                bullet.atk = (int)(skillData.GetAvgMagnitude() * pConst.statDisplayWeight);
                bullet.teamType = ssd.teamType;

                t.transform.Translate(Vector3.forward * 40);

                PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("missileFire"), t.position, t.rotation);
                break;
            case "Cloaking":

                DCUtility.SoundPopAtOrigin("cloaking", false);
                pConst = ConstData<PartsSkillConst>.dict[skillData.partsSkillId];
                // The same strength formula is used for both cloak kinds; only the final flag
                // differs, true for CloakingAdv.
                ssd.SkillActivatedCloaking(skillData.GetAvgMagnitude() * pConst.statDisplayWeight, false);
                break;
            case "CloakingAdv":

                DCUtility.SoundPopAtOrigin("cloaking", false);
                pConst = ConstData<PartsSkillConst>.dict[skillData.partsSkillId];
                ssd.SkillActivatedCloaking(skillData.GetAvgMagnitude() * pConst.statDisplayWeight, true);
                break;
            case "RadarActive":
                break;
            case  "ShieldShooter" :

                DCUtility.SoundPopAtOrigin("shield", false);
                trans = skillData.GetTransBySkill();

                // The shield is parented to the launcher so it moves with that ship.
                t = PoolManagerUtility.Spawn("bullet", DCResourceProvider.Load<GameObject>("shieldB001"), trans.position, trans.rotation, trans, false);

                pConst = ConstData<PartsSkillConst>.dict[skillData.partsSkillId];

                MoveStopTimeBullet skillBullet = t.GetComponent<MoveStopTimeBullet>();
                skillBullet.SettingOption(ssd.ID, ssd.teamType, skillData.GetAvgMagnitude() * pConst.statDisplayWeight);

                PoolManagerUtility.Spawn("fx", DCResourceProvider.Load<GameObject>("missileFire"), t.position, t.rotation);
                break;
        }
    }
}
