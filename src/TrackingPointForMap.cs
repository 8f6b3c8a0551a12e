/*
 * Registers this point with GameData's map list while enabled. Each frame it decides whether the
 * point is visible and works out its bearing from the player fleet. Centre and ally points are
 * always visible, and others are visible inside the player's radar or any team fleet's radar,
 * checked by squared distance. Destroyed team fleet entries found along the way are passed for
 * removal.
 */
using UnityEngine;

public class TrackingPointForMap : MonoBehaviour
{
    public enum PointType
    {
        /// <summary>
        /// These enum values are not the codes GetPointType returns, which are packed into 0 to 8.
        /// </summary>
        enemy = 0, ally = 1, defense = 100, fortress = 101, fortressAtk = 102, center = 103, nabula = 104, passPoint = 200, target = 201
    }
    
    public PointType pointType = PointType.enemy;
    public bool isVisible = false;
    private Transform tf;
    private float angle;
    private Transform teamTF;

    void OnEnable()
    {
        tf = GetComponent<Transform>();
        GameData.AddMapPoint(this);
    }

    void Update()
    {
        if (GameData.playerFleet == null) return;

        if (pointType == PointType.center || pointType == PointType.ally)
        {
            isVisible = true;
        }
        else
        {
            isVisible = (tf.position - GameData.playerFleet.position).sqrMagnitude < GameData.GetRadarScale(true);
        }

        // Signed angle around world up from world forward. For example, a point due east of the
        // player is 90 and due west is -90.
        angle = Vector3.SignedAngle(Vector3.forward, tf.position - GameData.playerFleet.position, Vector3.up);

        // The team scan is skipped when there are no team fleets or the point is already visible.
        if (GameData.GetCountFromTeamFleetList() == 0 || isVisible)
            return;

        // Iterates backwards so removing an entry does not skip the next one.
        for (int i = GameData.GetCountFromTeamFleetList() - 1; i >= 0; i--)
        {
            teamTF = GameData.GetObjectFromTeamFleet(i);
            if (teamTF)
            {
                if ((tf.position - teamTF.position).sqrMagnitude < GameData.GetTeamRadarScale(true))
                {
                    isVisible = true;
                    break;
                }
            }
            if (teamTF == null)
                GameData.RemoveTeamFleet(teamTF);
        }
    }

    void OnDisable()
    {
        GameData.RemoveMapPoint(this);
    }

    public float GetAngle()
    {
        return angle;
    }

    public Transform GetTransform()
    {
        return tf;
    }

    /// <summary>
    /// Converts the enum to a compact code from 0 to 8. enemy and any unlisted value give 0.
    /// </summary>
    public int GetPointType()
    {
        switch (pointType)
        {
            case PointType.ally:
                return 1;
            case PointType.defense:
                return 2;
            case PointType.fortress:
                return 3;
            case PointType.fortressAtk:
                return 4;
            case PointType.center:
                return 5;
            case PointType.nabula:
                return 6;
            case PointType.passPoint:
                return 7;
            case PointType.target:
                return 8;
            default:
                return 0;
        }
    }
}
