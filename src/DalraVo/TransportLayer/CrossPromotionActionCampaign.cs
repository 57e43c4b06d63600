/*
 * Serializable campaign reference holding an id and a version string; the constructor and SetData
 * share one assignment path, so a reused object can be updated in place.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class CrossPromotionActionCampaign
    {
        public string id;
        public string version;

        public CrossPromotionActionCampaign(string id, string version)
        {
            SetData(id, version);
        }

        public void SetData(string id, string version)
        {
            this.id = id;
            this.version = version;
        }
    }
}
