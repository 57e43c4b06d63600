/*
 * Device and session details sent with each promotion request or click: ids, platform, bundle,
 * versions, OS, model, connection, build and a timestamp. The constructor sets all thirteen fields
 * once. SetValues refreshes only session, connection and timestamp, so one object can be reused
 * across requests while device fields stay fixed.
 */
namespace DalraVo.TransportLayer
{
    using System;

    [Serializable]
    public class CrossPromotionActionMeta
    {
        public string device_id;
        public string platform;
        public string advertising_id;
        public string app_bundle;
        public int session;
        public string sdk_version;
        public string os;
        public string device_model;
        public string connection;
        public string app_version;
        public int build;
        public string engine_version;
        public long timestamp;

        public CrossPromotionActionMeta(string device_id, string platform, string advertising_id, string app_bundle, int session, string sdk_version, string os, string device_model, string connection, string app_version, int build, string engine_version, long timestamp)
        {
            this.device_id = device_id;
            this.platform = platform;
            this.advertising_id = advertising_id;
            this.app_bundle = app_bundle;
            this.session = session;
            this.sdk_version = sdk_version;
            this.os = os;
            this.device_model = device_model;
            this.connection = connection;
            this.app_version = app_version;
            this.build = build;
            this.engine_version = engine_version;
            this.timestamp = timestamp;
        }

        /// <summary>
        /// Fields other than these three keep their constructor values.
        /// </summary>
        public void SetValues(int session, string connection, long timestamp)
        {
            this.session = session;
            this.connection = connection;
            this.timestamp = timestamp;
        }
    }
}
