/*
 * Tracks whether a pointer is over this button: entering sets the flag, and exiting clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BoostButton : MonoBehaviour ,IPointerEnterHandler, IPointerExitHandler
{
    bool isTouching;

    public bool IsTouching => isTouching;

    public void OnPointerExit(PointerEventData eventData)
    {
        isTouching = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
       isTouching = true;
    }

	void OnEnable()
	{
		isTouching = false;
	}

    /// <summary>
    /// Clearing here keeps IsTouching from staying true if the object is disabled before an exit
    /// event arrives.
    /// </summary>
    void OnDisable()
    {
        isTouching = false;
    }
}
