/*
 * Serializable reply: an integer status, plus data holding compliance and modification flags, a
 * hash and content text.
 */
using System;

namespace DalraVo.GDPRService
{
    [Serializable]
    public class GDPRResponse
    {
        public int status;
        public ResponseData data;

        [Serializable]
        public class ResponseData
        {
            public bool gdpr_compliant;
            public bool is_modified;
            public string hash;
            public string content;
        }
    }
}
