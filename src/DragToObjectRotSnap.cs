using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns a wheel (rotTarget, around its local y axis) by horizontal drags and snaps it to pages
/// snapAngle degrees apart. Page n sits at offsetAngle + direction * n * snapAngle; dragging is
/// limited to minAngle..maxAngle. OnPageChange is raised with the new page whenever the page
/// changes, and not when the wheel is already on that page.
/// </summary>
public class DragToObjectRotSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public Transform rotTarget;

    public float snapAngle = 30f;
    public float minAngle = -5f;
    public float maxAngle = 5f;

    /// <summary>
    /// 1 when pages turn the wheel toward positive angles, -1 toward negative ones.
    /// </summary>
    public float direction = 1f;
    public float offsetAngle = 0f;

    /// <summary>
    /// Degrees turned per screen pixel dragged.
    /// </summary>
    public float dragSpeed = 0.2f;
    /// <summary>
    /// Seconds a snap takes to reach its page.
    /// </summary>
    public float snapTime = 0.2f;

    public DCAction<int> OnPageChange = new DCAction<int>();

    [HideInInspector]
    public int _currentPage = 0;

    float _angle;
    float _targetAngle;
    float _snapSpeed;
    bool _isDrag = false;
    bool _isInited = false;
    Vector2 _lastDragPos;

    void Awake()
    {
        InitAngle();
    }

    void InitAngle()
    {
        if (_isInited)
            return;
        _isInited = true;

        if (rotTarget == null)
            rotTarget = transform;

        _angle = GetPageAngle(_currentPage);
        _targetAngle = _angle;
        ApplyAngle();
    }

    float GetPageAngle(int page)
    {
        return offsetAngle + direction * page * snapAngle;
    }

    /// <summary>
    /// The page nearest to an angle, never below 0.
    /// </summary>
    int GetPageFromAngle(float angle)
    {
        if (snapAngle == 0f || direction == 0f)
            return 0;

        return Mathf.Max(0, Mathf.RoundToInt((angle - offsetAngle) / (direction * snapAngle)));
    }

    void ApplyAngle()
    {
        Vector3 euler = rotTarget.localEulerAngles;
        rotTarget.localEulerAngles = new Vector3(euler.x, _angle, euler.z);
    }

    /// <summary>
    /// Turns to the page, at once when imm is set and otherwise over snapTime. The page and the
    /// event change at the call, before the wheel arrives.
    /// </summary>
    public void MoveToPage(int page, bool imm = false)
    {
        InitAngle();

        _isDrag = false;
        _targetAngle = GetPageAngle(page);
        if (imm || snapTime <= 0f)
        {
            _angle = _targetAngle;
            ApplyAngle();
        }
        else
        {
            _snapSpeed = Mathf.Abs(_targetAngle - _angle) / snapTime;
        }

        SetPage(page);
    }

    void SetPage(int page)
    {
        if (page == _currentPage)
            return;

        _currentPage = page;
        OnPageChange.doAction(page);
    }

    void Update()
    {
        if (_isDrag || _angle == _targetAngle)
            return;

        // Time.unscaledDeltaTime, so a paused game still snaps.
        float step = _snapSpeed * Time.unscaledDeltaTime;
        if (Mathf.Abs(_targetAngle - _angle) <= step)
            _angle = _targetAngle;
        else
            _angle += _targetAngle > _angle ? step : -step;
        ApplyAngle();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!enabled)
            return;

        InitAngle();
        _isDrag = true;
        _lastDragPos = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!enabled || !_isDrag)
            return;

        // Dragging left turns the wheel toward higher pages.
        float delta = _lastDragPos.x - eventData.position.x;
        _lastDragPos = eventData.position;

        _angle = Mathf.Clamp(_angle + delta * dragSpeed * direction, Mathf.Min(minAngle, maxAngle), Mathf.Max(minAngle, maxAngle));
        _targetAngle = _angle;
        ApplyAngle();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!_isDrag)
            return;

        _isDrag = false;
        MoveToPage(GetPageFromAngle(_angle), false);
    }

    /// <summary>
    /// Turning the component off (drags off) puts the wheel on its target page at once, since a
    /// disabled component gets no Update to finish the snap; a drag cut off this way ends on the
    /// current page.
    /// </summary>
    void OnDisable()
    {
        if (!_isInited)
            return;

        if (_isDrag)
        {
            _isDrag = false;
            _targetAngle = GetPageAngle(_currentPage);
        }
        _angle = _targetAngle;
        ApplyAngle();
    }
}
