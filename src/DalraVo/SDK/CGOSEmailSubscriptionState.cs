/*
 * A user's email subscription: user id, address, and whether subscribed.
 */
namespace DalraVo.SDK
{
    public class CGOSEmailSubscriptionState
    {
        public string emailUserId;
        public string emailAddress;
        public bool subscribed;
    }
}
