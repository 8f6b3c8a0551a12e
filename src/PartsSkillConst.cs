using UnityEngine;

/// <summary>
/// Active skill granted by a part, looked up by the skill id of the ship's skill data.
/// </summary>
[System.Serializable]
public class PartsSkillConst : ConstData<PartsSkillConst>
{
    public Sprite skillIcon;
    /// <summary>
    /// Percent weight of the skill's effect: with atk 100 and weight 20 the skill hits with 120.
    /// </summary>
    public float statDisplayWeight;
}
