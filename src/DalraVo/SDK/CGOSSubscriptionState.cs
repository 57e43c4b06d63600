/*
 * Push subscription: the user's setting, user id, push token and subscribed flag.
 */
namespace DalraVo.SDK
{
    public class CGOSSubscriptionState
    {
        public bool userSubscriptionSetting;
        public string userId;
        public string pushToken;
        public bool subscribed;
    }
}
