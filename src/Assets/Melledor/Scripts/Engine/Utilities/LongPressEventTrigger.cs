using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Tells when the pointer went down on the UI object (<see cref="onPointerDown"/>) and when it stayed down on it
/// for <see cref="durationThreshold"/> seconds (<see cref="onLongPress"/>, once a press). Lifting the pointer or
/// leaving the object ends the press. Disabled, it tells nothing (the panels enable it only on a disabled button,
/// to show why the button can't be pressed).
/// </summary>
public class LongPressEventTrigger : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    [Tooltip("How long the pointer must stay down on this object to trigger a long press")]
    public float durationThreshold = 0.5f;

    public UnityEvent onPointerDown = new UnityEvent();
    public UnityEvent onLongPress = new UnityEvent();

    private bool _isPointerDown;
    private bool _longPressTriggered;
    private float _timePressStarted;

    private void Update()
    {
        if (_isPointerDown && !_longPressTriggered && Time.time - _timePressStarted >= durationThreshold)
        {
            _longPressTriggered = true;
            onLongPress.Invoke();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!enabled)
            return;

        _timePressStarted = Time.time;
        _isPointerDown = true;
        _longPressTriggered = false;
        onPointerDown.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _isPointerDown = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _isPointerDown = false;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _isPointerDown = false;
    }
}
