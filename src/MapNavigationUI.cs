/*
 * Drives a rotating minimap. Each frame it turns mapNavigator against the camera anchor's yaw,
 * scaled by 0.1. It keeps a pool of PointerUI markers matched by index to GameData's map points,
 * creating markers as the count grows and hiding the surplus when it falls. Each visible point's
 * marker is rotated by its angle relative to the camera, given its type, and for FortressPlus
 * linked to the fortress's damage component.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapNavigationUI : MonoBehaviour {

    private Transform target;

    public Transform mapNavigator;
    public Transform trackingMap;
    public Transform trackingPointPref;

    private List<PointerUI> points;

    private int index;
    private int index1;

    void Start()
    {
        // Needs an object tagged "Camera" with an "anchor" child. Without that anchor, target
        // stays null and Update does nothing.
        target = GameObject.FindGameObjectWithTag("Camera").transform.Find("anchor");
        points = new List<PointerUI>();
    }
    
    void Update()
    {
        if (target)
        {
            mapNavigator.localRotation = Quaternion.Euler(0, 0, -target.localRotation.eulerAngles.y * 0.1f);

            if (GameData.CountMapPoint() > 0)
            {
                index = GameData.CountMapPoint();
                index1 = points.Count;
                // The pool only grows; extra markers are hidden, not destroyed, and reused when
                // the count rises again.
                if (index > index1)
                {
                    for (int i = index1; i < index; i++)
                    {
                        Transform add = Instantiate(trackingPointPref);
                        add.parent = trackingMap;
                        add.localPosition = Vector3.zero;
                        add.localScale = Vector3.one;
                        points.Add(add.GetComponent<PointerUI>());
                    }
                }
                else if (index < index1)
                {
                    for (int i = index; i < index1; i++)
                    {
                        points[i].SetActive(false);
                    }
                }

                for (int i = 0; i < points.Count; i++)
                {
                    // Markers at or beyond the current count fail this null check only if
                    // GetMapPoint returns null for them, and they stay as hidden above.
                    if (GameData.GetMapPoint(i) != null)
                    {
                        if (GameData.GetMapPoint(i).isVisible)
                        {
                            points[i].SetActive(true);
                            // The difference is wrapped to -180..180 before the 0.1 scale,
                            // matching the scale on mapNavigator.
                            points[i].tf.localRotation = Quaternion.Euler(0, 0, CalcuInnerAngle(GameData.GetMapPoint(i).GetAngle(), target.localRotation.eulerAngles.y) * 0.1f);
                            points[i].SetPointType(GameData.GetMapPoint(i).GetPointType());

                            if (GameData.GetMapPoint(i).GetPointType() == PointerUI.PointerType.FortressPlus)
                            {
                                Transform tf = GameData.GetMapPoint(i).GetTransform();
                                if (tf != null) 
                                {
                                    FortressManager fortress = tf.GetComponent<FortressManager>();
                                    if(fortress != null)
                                    {
                                        points[i].LinkToSpaceShipDamage(fortress.fortressSSD);
                                    }
                                }
                            }
                        }
                        else 
                        {
                            points[i].SetActive(false);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < points.Count; i++)
                {
                    points[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// One ±360 correction, enough when both angles lie in 0..360. For example, 350 - 10 = 340
    /// becomes -20, and 10 - 350 = -340 becomes 20.
    /// </summary>
    private float CalcuInnerAngle(float angle1, float angel2)
    {
        float angle = angle1 - angel2;
        if (angle > 180) return angle - 360;
        if (angle < -180) return angle + 360;
        return angle;
    }
}
