/*
 * Pairs the action a user took with the notification it was taken on.
 */
namespace DalraVo.SDK
{
    public class CGOSNotificationOpenedResult
    {
        public CGOSNotificationAction action;
        public CGOSNotification notification;
    }
}
