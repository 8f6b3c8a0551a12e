/// <summary>
/// Kind of a hit (SpaceShipDamage.Damage). att is plain fire (pulse); laser and ion meet only half
/// the defence, ion can also knock the shield out and emp the launchers; missile and emp pass the
/// shield; line is the damage of being outside the battlefield, never evaded nor shielded.
/// </summary>
public enum DCDamageType
{
    att,
    laser,
    ion,
    missile,
    emp,
    line
}
