/*
 * Builds the battle skill bar. UpdateSkill walks the ships placed in the current formation and
 * merges their active skills by partsSkillId. The result is one ActiveSkillButtonData per distinct
 * skill, holding one AtiveSkillUseData per carrying ship. The entries go to the buttons in order,
 * and UpdateSkill subscribes to each ship's dead event. On a death, any skill left with no living
 * carrier has its button disabled. AtiveSkillUseData holds one ship's cooldown timer.
 * ActiveSkillButtonData turns those timers into ready counts, cooldown progress, and averaged
 * damage and magnitude.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFleetControl : MonoBehaviour
{
    public UIActiveSkillButton[] skillButton;

    /// <summary>
    /// Kept so the dead handlers can be removed again in OnDisable.
    /// </summary>
    List<SpaceShipDamage> shipDamageList = new List<SpaceShipDamage>();
    List<ActiveSkillButtonData> skillButtonData = new List<ActiveSkillButtonData>();

    void OnEnable()
    {
        // Nothing is built until the battle has started.
        if (StartFlag.isStart)
            UpdateSkill();
    }

    void OnDisable()
    {
        // Entries can be null when the fleet manager had no damage component for a ship.
        for (int i = 0; i < shipDamageList.Count; i++)
        {
            if (shipDamageList[i] != null)
                shipDamageList[i].dead -= SpaceShipDead;
        }
    }

    void UpdateSkill()
    {
        skillButtonData.Clear();
        // Handlers were removed in OnDisable before this re-enable, so clearing does not leave
        // live subscriptions behind.
        shipDamageList.Clear();

        UserData ud = DataClass.Instance.userData;

        int fleetNum = ud.currentFleetNum.Val;

        for (int i = 0; i < ud.shipList.Count; i++)
        {
            // A ship counts as part of the current fleet when its formationPos for that fleet
            // index is not noPoint.
            if (ud.shipList[i].formationPos[fleetNum] != IntVector2.noPoint)
            {
                shipDamageList.Add(GameData.playerFleet.GetComponent<SpaceFleetDataManager>().GetSpaceShipDamageByShipNo(i));

                List<ActiveSkillData> skillList = ud.shipList[i].GetActiveSkillList();


                if (skillList != null)
                {
                    for (int j = 0; j < skillList.Count; j++)
                    {
                        int skillIndex;
                        // Example: ship 0 carries A and B and ship 2 carries A, giving the entries
                        // [A(ships 0,2), B(ship 0)]. So button order follows ship order, then
                        // skill order.
                        if (CheckSkill(skillList[j].partsSkillId, out skillIndex))
                        {
                            skillButtonData[skillIndex].AddShipNOList(i, skillList[j].magnitude, skillList[j].coolTime);
                        }
                        else
                        {
                            skillButtonData.Add(new ActiveSkillButtonData(skillList[j].partsSkillId,
                                skillList[j].skillIcon,
                                skillList[j].magnitude,
                                skillList[j].coolTime,
                                i));
                        }
                    }
                }
            }
        }

        // Entries beyond skillButton.Length get no button.
        ShowPage();

        for (int i = 0; i < shipDamageList.Count; i++)
        {
            if (shipDamageList[i] != null)
                shipDamageList[i].dead += SpaceShipDead;
        }
    }

    /// <summary>
    /// The ship number is not used; every entry is rechecked, and CheckShipNOList also refreshes
    /// each entry's isActive.
    /// </summary>
    void SpaceShipDead(int NO)
    {
        for (int i = 0; i < skillButtonData.Count; i++)
        {
            if (!skillButtonData[i].CheckShipNOList() && i < skillButton.Length)
            {
                // Skill entries beyond the skillButton array have no button to disable.
                skillButton[i].DisabledButton();
            }
        }
    }

    /// <summary>
    /// Linear search by id; on a miss, index is -1 and the result is false.
    /// </summary>
    bool CheckSkill(string id, out int index)
    {
        bool isContain = false;
        index = -1;
        for (int i = 0; i < skillButtonData.Count; i++)
        {
            if (skillButtonData[i].partsSkillId.Equals(id))
            {
                isContain = true;
                index = i;
                break;
            }
        }

        return isContain;
    }

    public void ShowPage()
    {
        for (int i = 0; i < skillButton.Length; i++)
        {
            if (skillButtonData.Count > i)
            {
                skillButton[i].SetActiveSkill(skillButtonData[i]);
            }
            else
            {
                // A null argument hides the unused button.
                skillButton[i].SetActiveSkill();
            }

        }
    }

    public void ButtonAct_Warp()
    {
        MenuProvider.Instance.OpenMenu("MenuMinimap");
    }
}

/// <summary>
/// One ship's share of a pooled skill. useTime starts at creation, so a new record begins cooling
/// from zero rather than ready.
/// </summary>
public class AtiveSkillUseData
{
    public int shipNO;
    public float magnitude;
    public float coolTime;
    public float useTime;

    public AtiveSkillUseData(int no, float magnitude, float coolTime)
    {
        shipNO = no;
        this.magnitude = magnitude;
        this.coolTime = coolTime;
        this.useTime = Time.time;
    }

    /// <summary>
    /// The ship counts as alive while the fleet manager still returns a transform for its number.
    /// </summary>
    public bool activeSelf
    {
        get
        {
            var transform = GameData.playerFleet.GetComponent<SpaceFleetDataManager>().GetTransformByShipNo(shipNO);
            return transform != null;
        }
    }
    public float normalisedCoolTime
    {
        get
        {
            // A zero cooldown is logged and replaced with 1 on this record for good, which avoids
            // dividing by zero.
            if (Mathf.Abs(coolTime) <= Mathf.Epsilon)
            {
                Debug.LogError("Max coolTime is 0");
                coolTime = 1;
            }

            // Example: used at 5.0 with a cooldown of 10, at time 8 this gives 0.3; from time 15
            // on it gives 1.
            return Mathf.Clamp((Time.time - useTime) / coolTime, 0, 1);
        }
    }

}

public class ActiveSkillButtonData
{
    public string partsSkillId;
    public Sprite skillIcon;
    public bool isActive;

    public List<AtiveSkillUseData> skillDataList = new List<AtiveSkillUseData>();
    public ActiveSkillButtonData(string id, Sprite icon, float magnitude, float coolTime, int no)
    {
        partsSkillId = id;
        skillIcon = icon;
        skillDataList.Clear();
        isActive = true;
        skillDataList.Add(new AtiveSkillUseData(no, magnitude, coolTime));
    }


    /// <summary>
    /// Returns the first living carrier in the order the ships were added.
    /// </summary>
    public Transform GetTransBySkill()
    {
        for (int i = 0; i < skillDataList.Count; i++)
        {
            if (skillDataList[i].activeSelf)
                return GameData.playerFleet.GetComponent<SpaceFleetDataManager>().GetTransformByShipNo(skillDataList[i].shipNO);
        }

        return null;
    }

    public void AddShipNOList(int no, float magnitude, float coolTime)
    {
        skillDataList.Add(new AtiveSkillUseData(no, magnitude, coolTime));
    }

    public bool CheckShipNOList()
    {
        for (int i = 0; i < skillDataList.Count; i++)
        {
            if (skillDataList[i].activeSelf)
            {
                isActive = true;
                return true;
            }
        }
        isActive = false;
        return false;
    }

    /// <summary>
    /// Averages finalAtk + bonusAtk over every record, dead ships included. The constructor always
    /// adds one record, so Count is at least 1.
    /// </summary>
    public float GetDamage()
    {
        float temp = 0;

        for (int i = 0; i < skillDataList.Count; i++)
        {
            temp += DataClass.Instance.userData.shipList[skillDataList[i].shipNO].finalAtk +
                DataClass.Instance.userData.shipList[skillDataList[i].shipNO].bonusAtk;
        }

        return temp / skillDataList.Count;
    }

    /// <summary>
    /// Plain sum of the magnitudes, over dead ships too.
    /// </summary>
    public float GetMagnitude()
    {
        float temp = 0;

        for (int i = 0; i < skillDataList.Count; i++)
        {
            temp += skillDataList[i].magnitude;
        }

        return temp;
    }

    /// <summary>
    /// Mean magnitude over every record, living or dead.
    /// </summary>
    public float GetAvgMagnitude()
    {
        float temp = 0;

        for (int i = 0; i < skillDataList.Count; i++)
        {
            temp += skillDataList[i].magnitude;
        }

        return temp / skillDataList.Count;
    }

    /// <summary>
    /// Dead ships are skipped. Example: progress values 1, 0.4 and 0.7 return 1 with skillcoolTime
    /// 0.7.
    /// </summary>
    public int GetUseSkillCoolTime(out float skillcoolTime)
    {
        int readyCount = 0;
        skillcoolTime = 0;

        for (int i = 0; i < skillDataList.Count; i++)
        {
            if (skillDataList[i].activeSelf)
            {
                float temp = skillDataList[i].normalisedCoolTime;
                if (temp < 1)
                {
                    if (skillcoolTime < temp)
                        skillcoolTime = temp;
                }
                else
                {
                    readyCount++;
                }
            }

        }

        return readyCount;
    }

    /// <summary>
    /// Spends exactly one charge: the first living, fully cooled record restarts. Clamp returns
    /// exactly 1 when done, so the equality test holds.
    /// </summary>
    public void UseSkill()
    {
        for (int i = 0; i < skillDataList.Count; i++)
        {
            if (skillDataList[i].activeSelf && skillDataList[i].normalisedCoolTime == 1)
            {
                skillDataList[i].useTime = Time.time;
                break;
            }
        }
    }

    /// <summary>
    /// The number of living carriers, which is the most charges the button can hold.
    /// </summary>
    public int GetMaxUseSkill()
    {
        int cnt = 0;

        for (int i = 0; i < skillDataList.Count; i++)
        {
            if (skillDataList[i].activeSelf)
            {
                cnt++;
            }
        }

        return cnt;
    }
}
