/*
 * Whether the user has been prompted, and the resulting permission status.
 */
namespace DalraVo.SDK
{
    public class CGOSPermissionState
    {
        public bool hasPrompted;
        public CGOSNotificationPermission status;
    }
}
