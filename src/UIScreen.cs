/*
 * Base screen that calls ShowScreen on enable and HideScreen on disable, so subclasses only
 * override those hooks.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{
    protected virtual void OnEnable()
    {
        ShowScreen();
    }

    protected virtual void OnDisable()
    {
        HideScreen();
    }

    public virtual void ShowScreen()
    {
    }

    public virtual void HideScreen()
    {
    }
}
