/*
 * Moves and scales two transforms from touch input every frame. A one-finger drag pans panAnchor
 * on its local X/Z plane, kept inside minPanPos..maxPanPos. A two-finger pinch scales scaleAnchor
 * uniformly between 0.3 and 3. The raw per-frame deltas are smoothed by lerping 30% toward them
 * each frame, so motion eases in and coasts briefly after the finger lifts. The static
 * camTouchControlEnable lets other code switch input off; while it is false the deltas are zeroed
 * and Update returns before anything moves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CamPanAndZoom : MonoBehaviour
{
    public static bool camTouchControlEnable = true;

    /// <summary>
    /// Sentinel meaning "no previous touch". Equality with it marks the first Moved frame of a
    /// drag, so that frame yields a zero delta instead of a jump from a stale point.
    /// </summary>
    Vector3 nullPos = Vector3.one * -100000;

    public Transform scaleAnchor;
    public Transform panAnchor;
    public float speedPan;
    public bool ignoreUIOverTouch;
    public bool inverse = false;
    Vector3 oldPanPos;
    public Vector2 minPanPos;
    public Vector2 maxPanPos;

    Vector2 deltaPanPos;
    Vector2 lerpPanPos;
    float deltaZoom;
    float lerpZoom;

    void OnEnable()
    {
        // Resetting here keeps a drag that spans a disable/enable from producing one large jump.
        oldPanPos = nullPos;
    }


    /// <summary>
    /// Raycasts from Input.mousePosition through every EventSystem raycaster; any hit at all counts
    /// as being over UI.
    /// </summary>
    bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }


    void Update()
    {
        #region - 패닝 -
        // lerpPanPos and lerpZoom are left as they are, so after re-enabling they decay from their
        // last values rather than from zero.
        if (!camTouchControlEnable)
        {
            oldPanPos = nullPos;
            deltaPanPos = Vector2.zero;
            deltaZoom = 0;
            return;
        }



        if (Input.touchCount == 1)
        {
            // Only Moved frames pan; any other phase, or GameData.isFleetDrag being set, resets
            // the drag state below.
            if (Input.GetTouch(0).phase == TouchPhase.Moved && !GameData.isFleetDrag)
            {
                if (ignoreUIOverTouch)
                {
                    if (IsPointerOverUIObject())
                    {
                        // This return skips the rest of Update for the frame, including smoothing
                        // and zoom, and leaves oldPanPos unchanged.
                        return;
                    }
                }

                if (oldPanPos == nullPos)
                    oldPanPos = Input.GetTouch(0).position;

                // Example: previous (100,200), current (110,195) gives a delta of (10,-5).
                deltaPanPos = (Vector3)Input.GetTouch(0).position - oldPanPos;
                oldPanPos = Input.GetTouch(0).position;
            }
            else
            {
                oldPanPos = nullPos;
                deltaPanPos = Vector2.zero;
            }
        }
        else
        {
            oldPanPos = nullPos;
            deltaPanPos = Vector2.zero;
        }

        // Example: with a steady delta of 10 starting from 0, the smoothed value runs 3, 5.1, 6.57
        // and so on toward 10.
        lerpPanPos = Vector2.Lerp(lerpPanPos, deltaPanPos, 0.3f);

        // Translate works in panAnchor's local space by default. The normal mapping sends screen Y
        // to +X and screen X to -Z; the inverse mapping sends screen X to -X and screen Y to -Z.
        if (inverse)
            panAnchor.Translate(-lerpPanPos.x * speedPan, 0, -lerpPanPos.y * speedPan);
        else
            panAnchor.Translate(lerpPanPos.y * speedPan, 0, -lerpPanPos.x * speedPan);

        // Y is forced to 0, and minPanPos.y/maxPanPos.y bound the local Z axis.
        panAnchor.localPosition = new Vector3(Mathf.Clamp(panAnchor.localPosition.x, minPanPos.x, maxPanPos.x),
                                              0,
                                              Mathf.Clamp(panAnchor.localPosition.z, minPanPos.y, maxPanPos.y));
        #endregion

        #region - 줌 -
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

            // Positive when the fingers move closer, which grows the scale. Example: a distance of
            // 300 before and 280 now gives 20, a lerp target of 0.02.
            deltaZoom = prevMagnitude - currentMagnitude;

        }
        else
        {
            deltaZoom = 0;
        }

        lerpZoom = Mathf.Lerp(lerpZoom, deltaZoom * 0.001f, 0.3f);
        scaleAnchor.localScale += Vector3.one * lerpZoom;
        // Only the x component is clamped and then copied to all three axes, so any non-uniform
        // scale is flattened each frame.
        scaleAnchor.localScale = Vector3.one * Mathf.Clamp(scaleAnchor.localScale.x, 0.3f, 3f);


        #endregion

    }
}
