/*
 * Turns a touch on a virtual stick into a unit direction. The press point becomes the center, and
 * drags beyond the dead zone set the direction. A release, an end of drag or a disable clears
 * isActive, while direction keeps its last value.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class AnalogController : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IDragHandler, IPointerUpHandler, IEndDragHandler
{
    /// <summary>
    /// Measured in screen pixels from the press point: a drag to (6, 8) has length exactly 10 and
    /// is ignored, while (0, 20) sets direction to (0, 1).
    /// </summary>
    private const float DeadZone = 10f;

    public AnalogData analogData = new AnalogData();

    private Vector2 m_Center;

    // A touch that lands on the stick starts it; a hovering mouse or a drag that comes in from elsewhere does not.
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (eventData.eligibleForClick && !eventData.dragging)
        {
            OnPointerDown(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        analogData.isActive = true;
        m_Center = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 delta = eventData.position - m_Center;
        if (delta.magnitude > DeadZone)
        {
            // Within the dead zone the previous direction stays, so small wobbles do not turn the
            // stick.
            analogData.direction = delta.normalized;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        analogData.isActive = false;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        analogData.isActive = false;
    }

    private void OnDisable()
    {
        analogData.isActive = false;
    }
}

[Serializable]
public class AnalogData
{
    public bool isActive;
    public Vector2 direction;
}
