namespace DalraVo.TransportLayer
{
    using System.Collections.Generic;

    /// <summary>
    /// Analytics facade. The SendEvent overloads differ only in what travels with the event name:
    /// target platforms, a float value, a parameter dictionary, or a dictionary plus a value.
    /// </summary>
    public interface IAnalyticManager
    {
        void Initialize();

        bool IsInitialized();

        void EnableAnalytics();

        void DisableAnalytics();

        bool IsEnabled();

        void SendEvent(string eventName, params AnalyticPlatform[] platforms);

        void SendEvent(string eventName, float value);

        void SendEvent(string label, Dictionary<string, object> parameters, float value);

        void SendEvent(string label, Dictionary<string, object> parameters);

        /// <summary>
        /// The dimension value is an int passed together with its lookup dictionary. The 01 to 03
        /// variants fix the slot instead of taking a label.
        /// </summary>
        void SetCustomDimension(string label, int value, Dictionary<string, int> dimension);

        void SetCustomDimension01(int value, Dictionary<string, int> dimension);

        void SetCustomDimension02(int value, Dictionary<string, int> dimension);

        void SetCustomDimension03(int value, Dictionary<string, int> dimension);

        void SetUserProperty(string propertyLabel, int value, List<int> valueList);

        void SetUserProperty(string propertyLabel, string value);

        void OnApplicationPause(bool paused);
    }
}
