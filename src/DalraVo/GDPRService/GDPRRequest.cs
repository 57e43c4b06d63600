/*
 * Request body for a consent call, carrying an advertising id, platform, version, email and an
 * activities string, all filled by one constructor. Unity serialization keys on field names, so
 * renaming a field changes the data written.
 */
using System;

namespace DalraVo.GDPRService
{
    [Serializable]
    public class GDPRRequest
    {
        public string advertising_id;
        public string platform;
        public string version;
        public string email;
        public string activities;

        public GDPRRequest(string advertisingId, string platform, string version, string email, string activities)
        {
            advertising_id = advertisingId;
            this.platform = platform;
            this.version = version;
            this.email = email;
            this.activities = activities;
        }
    }
}
