/*
 * Health of one damageable before and after a change. healthDifference is negative for damage (100
 * → 70 gives -30) and absHealthDifference is its size.
 */
using UnityEngine;

public class HealthChangeInfo
{
    public SpaceShipDamage damageable;
    public float oldHealth;
    public float newHealth;

    public float healthDifference
    {
        get
        {
            return newHealth - oldHealth;
        }
    }

    public float absHealthDifference
    {
        get
        {
            return Mathf.Abs(healthDifference);
        }
    }
}
