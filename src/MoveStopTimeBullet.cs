using UnityEngine;

/// <summary>
/// The shield the ShieldShooter skill puts out (prefab "shieldB001", spawned under the ship that
/// fires it). It flies ahead of the ship for moveTime, then stops there, still moving with the
/// ship, and stands for the time SettingOption gives before it goes back to the bullet pool. While
/// it stands, its SpaceShipDamage (if the prefab has one) carries the owner's ID and team, so the
/// owner's fire passes and the others' stops on it; missiles of other sides that enter it are
/// worn down to nothing.
/// </summary>
public class MoveStopTimeBullet : MonoBehaviour
{
    public float speed = 300f;
    public float moveTime = 0.5f;

    private string ID;
    private DCTeamType teamType;
    private float standTime;
    private float startTime;
    private bool isSet;

    void OnEnable()
    {
        // A pooled shield waits for its next SettingOption.
        isSet = false;
    }

    /// <summary>
    /// time is how long the shield stands once it has stopped, in seconds.
    /// </summary>
    public void SettingOption(string id, DCTeamType team, float time)
    {
        ID = id;
        teamType = team;
        standTime = Mathf.Max(time, 0f);
        startTime = Time.time;
        isSet = true;

        SpaceShipDamage[] damages = GetComponentsInChildren<SpaceShipDamage>();
        for (int i = 0; i < damages.Length; i++)
        {
            damages[i].ID = id;
            damages[i].teamType = team;
        }
    }

    void Update()
    {
        if (!isSet)
            return;

        float elapsed = Time.time - startTime;
        if (elapsed < moveTime)
        {
            // Moved in world units (the ship it hangs under is scaled); once it stops it keeps its
            // place relative to that ship.
            transform.position += transform.forward * speed * Time.deltaTime;
        }
        else if (elapsed >= moveTime + standTime)
        {
            isSet = false;
            PoolManagerUtility.Despawn("bullet", transform);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isSet)
            return;

        MissileBullet missile = other.GetComponentInParent<MissileBullet>();
        if (missile == null || missile.ID == ID)
            return;

        // MissileBullet.Damage ignores a matching known team itself.
        missile.Damage(ID, teamType, missile.atk);
    }
}
