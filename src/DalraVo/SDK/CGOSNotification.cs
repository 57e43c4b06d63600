/*
 * A received notification: its focus state, whether it was shown or silent, its Android id,
 * display type and payload. DisplayType lists the same three choices as CGOSInFocusDisplayOption
 * in another order, so their numeric values do not match.
 */
namespace DalraVo.SDK
{
    public class CGOSNotification
    {
        public enum DisplayType
        {
            Notification,
            InAppAlert,
            None
        }

        public bool isAppInFocus;
        public bool shown;
        public bool silentNotification;
        public int androidNotificationId;
        public DisplayType displayType;
        public CGOSNotificationPayload payload;
    }
}
