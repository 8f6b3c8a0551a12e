/*
 * Sets the EventSystem's pixel drag threshold from a physical distance, so drags register at a
 * similar finger travel on screens with different densities.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//用于达到相似的拖动检测 不同分辨率 不同dpi 手机
public class PhysicalDragThreshold : MonoBehaviour
{
    private const float inchToCm = 2.54f;

    [SerializeField]
    private EventSystem eventSystem;

    [SerializeField]
    private float dragThresholdCM = 0.5f;

    void Start()
    {
        if (eventSystem == null)
        {
            eventSystem = GetComponent<EventSystem>();
        }
        SetDragThreshold();
    }

    private void SetDragThreshold()
    {
        if (eventSystem != null)
        {
            //搞不懂 由像素转为 自定义距离 再 换算回 像素值 凑合能用就ok
            eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / (inchToCm));
        }
    }
}
