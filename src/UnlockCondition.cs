using System;

/// <summary>
/// Tech levels needed before a ship or part can be unlocked, one per tech line; 0 means no
/// requirement on that line.
/// </summary>
[Serializable]
public class UnlockCondition
{
    public int reqTechLaser;
    public int reqTechMissile;
    public int reqTechPulse;
    public int reqTechDefense;
    public int reqTechSpecial;

    /// <summary>
    /// True when the player's current level of every tech line reaches the level required for it.
    /// </summary>
    public bool IsUnlockable()
    {
        UserData ud = DataClass.Instance.userData;
        return ud.techLaser.currentLevel.Val >= reqTechLaser
            && ud.techMissile.currentLevel.Val >= reqTechMissile
            && ud.techPulse.currentLevel.Val >= reqTechPulse
            && ud.techDefense.currentLevel.Val >= reqTechDefense
            && ud.techSpecial.currentLevel.Val >= reqTechSpecial;
    }

    /// <summary>
    /// The tech level required on the given line, as shown to the player.
    /// </summary>
    public int GetReqLevel(TechType techType)
    {
        switch (techType)
        {
            case TechType.TechLaser:
                return reqTechLaser;
            case TechType.TechMissile:
                return reqTechMissile;
            case TechType.TechPulse:
                return reqTechPulse;
            case TechType.TechDefense:
                return reqTechDefense;
            case TechType.TechSpecial:
                return reqTechSpecial;
        }
        return 0;
    }
}
