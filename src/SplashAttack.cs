using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Area damage of an explosion effect (the EMP and nuclear missiles). SettingAttack hits every
/// ship in radius once, through SpaceShipDamage.Damage, except the attacker's own ships and
/// ships of the attacker's team; a none-team attacker hits every other ship.
/// </summary>
public class SplashAttack : MonoBehaviour
{
    public float radius = 150f;
    public LayerMask mask = -1;

    public void SettingAttack(string id, string uid, DCTeamType team, int atk, DCDamageType dmgType)
    {
        Collider[] hits = Physics.OverlapSphere(transform.position, radius, mask);
        List<SpaceShipDamage> damaged = new List<SpaceShipDamage>();

        for (int i = 0; i < hits.Length; i++)
        {
            // Ship colliders sit on the ship object or below it.
            SpaceShipDamage ssd = hits[i].GetComponentInParent<SpaceShipDamage>();
            if (ssd == null || damaged.Contains(ssd))
                continue;
            damaged.Add(ssd);

            if (ssd.ID == id)
                continue;
            if (team != DCTeamType.none && ssd.teamType == team)
                continue;

            ssd.Damage(id, uid, team, atk, dmgType);
        }
    }
}
