/*
 * Click report: a type string, the shared meta, and the data of the promotion clicked; it has the
 * same shape as the request action, with data in place of placement.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class CrossPromotionClickAction
    {
        public string type;
        public CrossPromotionActionMeta meta;
        public CrossPromotionActionData data;

        public CrossPromotionClickAction(string type, CrossPromotionActionMeta meta, CrossPromotionActionData data)
        {
            this.type = type;
            this.meta = meta;
            this.data = data;
        }
    }
}
