/// <summary>
/// Payload of SpaceShipDamage.shieldChanged, the shield twin of HealthChangeInfo.
/// </summary>
public class ShieldChangeInfo
{
    public SpaceShipDamage damageable;
    public float oldShield;
    public float newShield;
}
