/*
 * On-screen joystick that writes GameData.horizontalAxis and verticalAxis. While untouched, Update
 * feeds them from the input axes and moves the knob to show that input. A touch places the base at
 * the touch point, and dragging moves the knob within movementRange world units of it. The axes
 * are the knob offset divided by movementRange. Release recentres everything.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DarkTonic.MasterAudio;

public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {

    public Camera UICam;
    public Transform bgImg;
    public Transform joystickImg;
    public GameObject pressEffectObj;
    public Transform endPoint;
    private Vector3 m_StartPos;
    private Vector3 m_mousePos;
    public int movementRange = 10;
    public int KeyMovementRange = 100;
    private bool isTouch;
    private float camDepth;
    private Vector2 minPoint;

    void Start()
    {
        UICam = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
        camDepth = Mathf.Abs(UICam.transform.position.z);
        float v = Vector3.Distance(bgImg.position, endPoint.position);
        // Bottom-left screen corner in world space at the UI depth, moved up and right by the
        // base-to-endPoint distance. OnPointerDown keeps the base centre at least that far from
        // the corner.
        minPoint = UICam.ScreenToWorldPoint(new Vector3(0, 0, camDepth)) + new Vector3(v, v, 0);
        isTouch = false;
        pressEffectObj.SetActive(isTouch);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isTouch)
        {
            // Clamped to the unit circle, so a diagonal (1,1) becomes about (0.71, 0.71).
            m_mousePos = Vector3.ClampMagnitude(new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0), 1);
            GameData.horizontalAxis.Val = m_mousePos.x;
            GameData.verticalAxis.Val = m_mousePos.y;
            UpdateJoystic(m_mousePos);
        }
    }

    public void OnDrag(PointerEventData data)
    {
        m_mousePos = UICam.ScreenToWorldPoint(new Vector3(data.position.x, data.position.y, camDepth));
        // Offset from the start point limited to movementRange, so the knob stops at the rim while
        // the finger keeps going.
        joystickImg.position = Vector3.ClampMagnitude(m_mousePos - m_StartPos, movementRange) + m_StartPos;
        UpdateVirtualAxes(joystickImg.position);
    }
    
    public void OnPointerUp(PointerEventData data)
    {
        isTouch = false;
        bgImg.localPosition = Vector3.zero;
        joystickImg.position = Vector3.zero;
        UpdateVirtualAxes(joystickImg.position);
        pressEffectObj.SetActive(isTouch);
    }
    
    public void OnPointerDown(PointerEventData data)
    {
        isTouch = true;
        m_StartPos = UICam.ScreenToWorldPoint(new Vector3(data.position.x, data.position.y, camDepth));
        m_mousePos = m_StartPos;
        m_StartPos.x = Mathf.Max(m_StartPos.x, minPoint.x);
        // The knob is clamped against the adjusted base, not the raw touch, so a touch near the
        // corner starts with the knob pulled toward it.
        m_StartPos.y = Mathf.Max(m_StartPos.y, minPoint.y);
        bgImg.position = m_StartPos;
        joystickImg.position = Vector3.ClampMagnitude(m_mousePos - m_StartPos, movementRange) + m_StartPos;
        pressEffectObj.SetActive(isTouch);
    }

    /// <summary>
    /// The x negation and y flip together give (knob - base) / movementRange. A knob 5 units right
    /// of the base with range 10 yields horizontal 0.5.
    /// </summary>
    private void UpdateVirtualAxes(Vector3 value)
    {
        Vector3 delta = bgImg.position - value;
        delta.y = -delta.y;
        delta /= movementRange;
        GameData.horizontalAxis.Val = -delta.x;
        GameData.verticalAxis.Val = delta.y;
    }

    private void UpdateJoystic(Vector3 value)
    {
        // Scales the unit-circle axes to local knob units, so full input moves it 100 by default.
        value *= KeyMovementRange;
        joystickImg.localPosition = new Vector3(value.x, value.y, value.z);
    }
}
