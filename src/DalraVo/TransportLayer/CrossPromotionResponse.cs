/*
 * Base reply holding only a status string, extended by the fill reply.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class CrossPromotionResponse
    {
        public string status;
    }
}
