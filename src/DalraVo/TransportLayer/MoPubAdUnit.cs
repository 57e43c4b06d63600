/*
 * Serializable holder for one ad unit id string, storable inside Unity-serialized objects.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class MoPubAdUnit
    {
        public string id;
    }
}
