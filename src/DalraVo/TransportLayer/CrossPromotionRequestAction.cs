/*
 * Request report: a type string, the shared meta, and the placement being asked for; it has the
 * same shape as the click action, with placement in place of data.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class CrossPromotionRequestAction
    {
        public string type;
        public CrossPromotionActionMeta meta;
        public CrossPromotionActionPlacement placement;

        public CrossPromotionRequestAction(string type, CrossPromotionActionMeta meta, CrossPromotionActionPlacement placement)
        {
            this.type = type;
            this.meta = meta;
            this.placement = placement;
        }
    }
}
