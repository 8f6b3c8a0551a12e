/// <summary>
/// Side of a fleet, ship, bullet, launcher or fortress. Same-team fire is ignored, except on the
/// "no team" side: a none ship is hostile to everyone, other none ships included (the enemies of
/// survival stages, and the player there). TTNone (bullets) and TypeNone (targetters) are other
/// spellings of none. Unknown counts as hostile to everyone too, but is a side of its own
/// (MissileBullet).
/// </summary>
public enum DCTeamType
{
    none,
    alliance,
    enemy,
    Unknown,

    TTNone = none,
    TypeNone = none
}
