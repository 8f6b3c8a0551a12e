using UnityEngine;

/// <summary>
/// An active skill a ship brings to battle from one of its parts: the part skill id, its icon,
/// strength and cooldown in seconds.
/// </summary>
public class ActiveSkillData
{
    public string partsSkillId;
    public Sprite skillIcon;
    public float magnitude;
    public float coolTime;
}
