namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class CrossPromotionActionStrategy
    {
        public string id;
        public string version;

        public CrossPromotionActionStrategy(string id, string version)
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
