/*
 * Editor-created asset holding the tracking SDK key; the value set in the asset overrides the
 * default written here.
 */
namespace DalraVo.TransportLayer
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "AppTrackingManagerConfig", menuName = "DalraVo/TransportLayer/Create AppTrackingManagerConfig", order = 3)]
    public class AppTrackingManagerConfig : ScriptableObject
    {
        public string sdkKey = "APPSFLYER_DEV_KEY";
    }
}
