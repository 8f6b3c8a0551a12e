/*
 * Turret targeting for a fortress. While AttackPossible has allowed attacks, the first trigger
 * contact that passes SetTargeting becomes the Launcher's target and starts fire. Update releases
 * the lock when the target is destroyed or beyond searchDis, using squared distances. Unlike
 * Targetter, cloaked or nebula ships are always ignored, with no observer or radar exceptions.
 */
using UnityEngine;
using DG.Tweening;

public class TargetterFortress : MonoBehaviour
{
    private Transform myTF;
    private Launcher launcher;
    public string ID;
    public DCTeamType teamType;
  
    // broad
    public float searchDis = 600;
    private Transform lockonTF;
    private bool isTargeting;
    private float fireRange;
    private float doubleSearchDis;
    private bool isAttack;

    private void Awake()
    {
        myTF = GetComponent<Transform>();
        launcher = GetComponent<Launcher>();
        doubleSearchDis = searchDis * searchDis;
    }

    void Update()
    {
        if (isTargeting)
        {
            // Only isTargeting is cleared here. lockonTF already reads null, so OnTriggerStay can
            // pick a new target.
            if (lockonTF == null)   // Object was dead...
            {
                isTargeting = false;
            }
            else
            {
                fireRange = (lockonTF.position - myTF.position).sqrMagnitude;
                // Out of range clears the lock and the launcher's target and fire flag.
                if (fireRange >= doubleSearchDis)
                {
                    isTargeting = false;
                    lockonTF = null;
                    launcher.target = null;
                    launcher.isFire = false;
                }
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (!GameData.isGameStart) return;
        // Contacts are ignored until AttackPossible(true), and also while a target is held.
        if (!isAttack) return;
        if (lockonTF == null)
        {
            if (other.transform.parent != null)
            {
                SetTargeting(other.transform.parent.gameObject);
            }
        }
    }

    private void SetTargeting(GameObject clone)
    {
        if (clone.layer == LayerMask.NameToLayer("Shootable"))
        {
            SpaceShipDamage ssd = clone.GetComponent<SpaceShipDamage>();
            if (ssd != null)
            {
                if (!ssd.ID.Equals(ID))
                {
                    // A ship counts as hostile when its team differs from this fortress's team, or
                    // when it has no team.
                    if (ssd.teamType == DCTeamType.TypeNone || ssd.teamType != teamType)
                    {
                        if (!ssd.GetCloaking() && !ssd.GetNebula())
                        {
                            lockonTF = clone.transform;
                            isTargeting = true;
                            if (launcher != null)
                            {
                                launcher.target = lockonTF;
                                launcher.isFire = true;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Always stops firing first, so switching attack on or off also drops the current target.
    /// </summary>
    public void AttackPossible(bool b)
    {
        StopFire();
        isAttack = b;
    }

    public void StopFire()
    {
        isTargeting = false;
        lockonTF = null;
        launcher.target = null;
        launcher.isFire = false;
    }
}
