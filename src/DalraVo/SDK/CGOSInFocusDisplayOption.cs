/*
 * How a notification arriving while the app has focus is shown: not at all, as an in-app alert, or
 * as a notification.
 */
namespace DalraVo.SDK
{
    public enum CGOSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }
}
