namespace DalraVo.TransportLayer
{
    using System;
    using System.Collections.Generic;

    public interface IAppTrackingManager
    {
        /// <summary>
        /// Attach handlers before calling Initialize, because a C# event does not replay a raise
        /// that happened before the handler was added.
        /// </summary>
        event Action OnInitialized;

        void Initialize(AppTrackingManagerConfig appTrackingManagerConfig);

        bool IsInitialized();

        void SetIsDebug(bool isDebug);

        void GetConversionData();

        void TrackEvent(string eventName, string eventValue);

        void TrackRichEvent(string eventName, Dictionary<string, string> eventValues);

        void SetDeviceTrackingDisabled(bool isDisabled);

        void StopTracking(bool isStopTracking);
    }
}
