/*
 * Error reply from the promotion service: status and message strings.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class CrossPromotionErrorResponse
    {
        public string status;
        public string message;
    }
}
