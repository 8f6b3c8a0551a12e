using UnityEngine;

/// <summary>
/// Constant data of one crew skill, keyed by skill id (CrewSkillLaser, CrewSkillMining, ...).
/// </summary>
[System.Serializable]
public class CrewSkillConst : ConstData<CrewSkillConst>
{
    public Sprite skillIcon;
}
