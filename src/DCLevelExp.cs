using System;

/// <summary>
/// The same level/experience shape as LevelExp under its other name (PlayerLevelExp derives from it).
/// </summary>
[Serializable]
public class DCLevelExp : LevelExp
{
}
