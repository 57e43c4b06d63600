/*
 * Widens an AnalogController's touch area by handing it pointer entries over this field and by
 * redirecting drags to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnalogField : MonoBehaviour, IPointerEnterHandler, IDragHandler
{
    public AnalogController analogController;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!analogController.analogData.isActive)
        {
            eventData.pointerEnter = analogController.gameObject;
            analogController.OnPointerEnter(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Retargets the drag so that later drag events go to the controller's object instead of
        // this field.
        eventData.pointerDrag = analogController.gameObject;
    }
}
