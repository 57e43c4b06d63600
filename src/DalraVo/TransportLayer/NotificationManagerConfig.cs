/*
 * Asset-menu ScriptableObject holding the notification app id and project number, which
 * TransportLayer passes to its notification manager's Initialize.
 */
namespace DalraVo.TransportLayer
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "NotificationManagerConfig", menuName = "DalraVo/TransportLayer/Create NotificationManagerConfig", order = 4)]
    public class NotificationManagerConfig : ScriptableObject
    {
        public string appId = "00000000-0000-0000-0000-000000000000";
        public string projectNumber = "000000000000";
    }
}
