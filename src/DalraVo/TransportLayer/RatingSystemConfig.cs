/*
 * Empty asset-menu ScriptableObject that TransportLayer hands, or replaces with a runtime
 * instance, to the rating system's constructor.
 */
namespace DalraVo.TransportLayer
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "RatingSystemConfig", menuName = "DalraVo/TransportLayer/Create RatingSystemConfig", order = 5)]
    public class RatingSystemConfig : ScriptableObject
    {
    }
}
