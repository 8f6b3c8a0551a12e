/*
 * Turns a lock-on marker toward the main camera every frame and places an attack line under it
 * that points at the player fleet. The line is hidden while the marker is within minDist of the
 * fleet. Its arrow sprite gets taller with distance, and its height is zero during warp animation
 * or before the game starts.
 */
using UnityEngine;

public class LockonUI : MonoBehaviour
{
    public GameObject attackLineObj;
    public Transform attackLineTrans;
    public SpriteRenderer arrowSpr;
    Transform myTrans;

    protected Transform m_CameraToFace;

    public float minDist = 10f;

    public float arrowStretch = 0.027f;

    void Awake()
    {
        myTrans = transform;
    }

    void Start()
    {
        // Camera.main is read once in Start, so a main camera must exist by then for Update to
        // work.
        m_CameraToFace = Camera.main.transform;
    }

    void Update()
    {
        // 在 yaw 轴方向始终面向相机
        // Make the image always face the main camera
        Vector3 toCamera = m_CameraToFace.transform.forward;
        // Setting forward to the reverse of the camera's forward keeps the sprite parallel to the
        // view plane, not aimed at the camera's position.
        myTrans.forward = -toCamera;


        if (GameData.playerFleet == null || myTrans == null) return;

        // The line is placed 20 units below the marker.
        attackLineTrans.position = new Vector3(myTrans.position.x, transform.position.y - 20, myTrans.position.z);
        attackLineTrans.rotation = Quaternion.identity;
        float toDis = Vector3.Distance(myTrans.position, GameData.playerFleet.position);
        // The activeSelf checks mean SetActive is called only when visibility changes.
        if (toDis < minDist && attackLineObj.activeSelf)
        {
            attackLineObj.SetActive(false);
        }    
        else if (toDis >= minDist && !attackLineObj.activeSelf)
        {
            attackLineObj.SetActive(true);
        }

        if (attackLineObj.activeSelf)
        {
            attackLineTrans.LookAt(GameData.playerFleet);

            if (GameData.isPlayerInWarpAnim || !GameData.isGameStart)
            {
                arrowSpr.size = new Vector2(arrowSpr.size.x, 0);
            }
            else
            {

                // Height is distance times arrowStretch, so 500 units with the default 0.027 gives
                // a height of 13.5.
                arrowSpr.size = new Vector2(arrowSpr.size.x, toDis * arrowStretch);
            }
        }
    }
}
