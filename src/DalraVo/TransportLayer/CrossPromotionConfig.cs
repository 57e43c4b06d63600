/*
 * Editor asset holding the promotion service's API key, API secret and build number; values set in
 * the asset override these defaults.
 */
namespace DalraVo.TransportLayer
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "CrossPromotionConfig", menuName = "DalraVo/TransportLayer/Create CrossPromotionConfig", order = 6)]
    public class CrossPromotionConfig : ScriptableObject
    {
        public string API_KEY = "0123456789abcdef0123456789abcdef";
        public string API_SECRET = "fedcba9876543210fedcba9876543210";
        public int BUILD = 1;
    }
}
