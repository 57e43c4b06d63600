/*
 * Notification permission: not yet asked, denied, or authorized.
 */
namespace DalraVo.SDK
{
    public enum CGOSNotificationPermission
    {
        NotDetermined,
        Denied,
        Authorized
    }
}
