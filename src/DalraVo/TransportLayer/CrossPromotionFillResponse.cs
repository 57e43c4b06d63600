/*
 * Successful fill reply that adds to the base status a request id, a campaign with its image URL,
 * a strategy, and the project's store URL. The nested classes are also Serializable, so nested
 * objects fill in when the reply is deserialized.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class CrossPromotionFillResponse : CrossPromotionResponse
    {
        public string req_id;
        public Campaign campaign;
        public Strategy strategy;
        public Project project;

        [Serializable]
        public class Campaign
        {
            public string id;
            public string version;
            public string image_url;
        }

        [Serializable]
        public class Strategy
        {
            public string id;
            public string version;
        }

        [Serializable]
        public class Project
        {
            public string store_url;
        }
    }
}
