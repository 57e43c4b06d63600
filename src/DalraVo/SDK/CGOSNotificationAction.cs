/*
 * What a user did with a notification: opened it, or took an action named by actionID.
 */
namespace DalraVo.SDK
{
    public class CGOSNotificationAction
    {
        public enum ActionType
        {
            Opened,
            ActionTaken
        }

        public string actionID;
        public ActionType type;
    }
}
