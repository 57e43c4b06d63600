/*
 * Serializable data of a promotion action: request id, strategy and campaign. Fields serialize
 * under their own names, so req_id is written as is.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class CrossPromotionActionData
    {
        public string req_id;
        public CrossPromotionActionStrategy strategy;
        public CrossPromotionActionCampaign campaign;

        public CrossPromotionActionData(string req_id, CrossPromotionActionStrategy strategy, CrossPromotionActionCampaign campaign)
        {
            this.req_id = req_id;
            this.strategy = strategy;
            this.campaign = campaign;
        }
    }
}
