using UnityEngine;

/// <summary>
/// The battle camera rig (the object tagged "Camera"). Each frame it follows the player fleet, or
/// the ship a zoom is looking at; camAnchor is the rig's pan and turn anchor, which FsmCampaign
/// resets after a recovery. zoomAnchor (camAnchor when unset) is scaled for the zooms: out for a
/// warp, in on the player's fleet or on the last destroyed ship, back to standard with
/// MoveToStandardPos. Explosions shake the rig, less the farther they are from what it looks at.
/// </summary>
public class InGameCamControl : MonoBehaviour
{
    public static InGameCamControl Instance;

    public Transform camAnchor;
    public Transform zoomAnchor;

    public float followSpeed = 5f;
    public float zoomSpeed = 3f;
    public float standardZoom = 1f;
    public float warpZoom = 2f;
    public float closeZoom = 0.5f;

    public float shakeRange = 3000f;
    public float shakeStrength = 10f;
    public float nukeShakeStrength = 40f;
    public float shakeDuration = 0.5f;

    private Transform myTf;
    private Transform focus;
    private bool hasFocus;
    private bool isFollow = true;
    private float targetZoom;
    private float shakePower;
    private float shakeTime;
    private Vector3 shakeOffset;

    void Awake()
    {
        Instance = this;
        myTf = transform;
        if (camAnchor == null)
            camAnchor = myTf.Find("anchor");
        if (zoomAnchor == null)
            zoomAnchor = camAnchor;
        targetZoom = standardZoom;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    void LateUpdate()
    {
        // The shake of the last frame is taken off before following.
        myTf.position -= shakeOffset;
        shakeOffset = Vector3.zero;

        Transform target = GameData.playerFleet;
        if (hasFocus)
        {
            // A destroyed focus leaves the rig where it is.
            if (focus == null)
            {
                hasFocus = false;
                isFollow = false;
            }
            else
            {
                target = focus;
            }
        }
        if (isFollow && target != null)
            myTf.position = Vector3.Lerp(myTf.position, target.position, Mathf.Clamp01(followSpeed * Time.deltaTime));

        if (zoomAnchor != null)
        {
            float zoom = Mathf.Lerp(zoomAnchor.localScale.x, targetZoom, Mathf.Clamp01(zoomSpeed * Time.deltaTime));
            zoomAnchor.localScale = Vector3.one * zoom;
        }

        if (shakeTime > 0f)
        {
            shakeTime -= Time.deltaTime;
            float power = shakePower * Mathf.Clamp01(shakeTime / shakeDuration);
            shakeOffset = new Vector3(Random.Range(-power, power), Random.Range(-power, power), Random.Range(-power, power));
            myTf.position += shakeOffset;
        }
    }

    /// <summary>
    /// Before a warp: the rig stops following where it is and pulls out.
    /// </summary>
    public void MoveToWarpStartPos()
    {
        isFollow = false;
        focus = null;
        hasFocus = false;
        targetZoom = warpZoom;
    }

    /// <summary>
    /// Back on the player's fleet at once (after a warp it is somewhere else), at standard zoom.
    /// </summary>
    public void MoveToStandardPos()
    {
        isFollow = true;
        focus = null;
        hasFocus = false;
        targetZoom = standardZoom;
        if (GameData.playerFleet != null)
            myTf.position = GameData.playerFleet.position;
    }

    public void ZoomIntoMyFleet()
    {
        isFollow = true;
        focus = null;
        hasFocus = false;
        targetZoom = closeZoom;
    }

    /// <summary>
    /// Looks at GameData.lastDestroyedShip; once that is gone the rig stays where it is.
    /// </summary>
    public void ZoomIntoLastDestroyShip()
    {
        focus = GameData.lastDestroyedShip;
        hasFocus = focus != null;
        isFollow = hasFocus;
        targetZoom = closeZoom;
        if (hasFocus)
            myTf.position = focus.position;
    }

    public void ShakeCamera(Vector3 pos)
    {
        Shake(pos, shakeStrength);
    }

    public void ShakeCameraNuke(Vector3 pos)
    {
        Shake(pos, nukeShakeStrength);
    }

    void Shake(Vector3 pos, float strength)
    {
        float power = strength * Mathf.Clamp01(1f - Vector3.Distance(pos, myTf.position - shakeOffset) / shakeRange);
        if (power <= 0f)
            return;
        // A stronger shake takes over a weaker one still running.
        if (shakeTime <= 0f || power >= shakePower * Mathf.Clamp01(shakeTime / shakeDuration))
        {
            shakePower = power;
            shakeTime = shakeDuration;
        }
    }
}
