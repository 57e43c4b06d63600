/*
 * Bundles permission, push subscription and email subscription state into one object.
 */
namespace DalraVo.SDK
{
    public class CGOSPermissionSubscriptionState
    {
        public CGOSPermissionState permissionStatus;
        public CGOSSubscriptionState subscriptionStatus;
        public CGOSEmailSubscriptionState emailSubscriptionStatus;
    }
}
