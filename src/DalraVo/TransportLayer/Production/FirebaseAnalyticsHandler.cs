/*
 * Forwards analytics events and user properties to Firebase Analytics once a dependency check has
 * succeeded. Initialize starts an asynchronous check whose continuation sets the shared
 * _initialized flag, and every send or property method consults that flag, dropping calls made
 * before the check completes or after it fails. Event overloads convert a loosely typed dictionary
 * into Firebase Parameter objects, and the int-based property methods map a number onto the
 * highest threshold it reaches before storing the matching label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase;
using Firebase.Analytics;
using UnityEngine;

namespace DalraVo.TransportLayer.Production
{
    public class FirebaseAnalyticsHandler
    {
        /// <summary>
        /// Set only by the dependency-check continuation; until it reports Available, every send or
        /// property call is dropped without a log.
        /// </summary>
        private bool _initialized = false;

        public void Initialize()
        {
            // Returns immediately and the result arrives later in the continuation, so logging
            // right after Initialize is still dropped.
            FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
            {
                var dependencyStatus = task.Result;
                if (dependencyStatus == DependencyStatus.Available)
                {
                    _initialized = true;
                }
                else
                {
                    Debug.LogWarning(string.Format("Analytics - Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                    _initialized = false;
                    // Firebase Unity SDK is not safe to use here.
                }
            });
        }

        public void SendEvent(string eventName)
        {
            if (_initialized)
            {
                FirebaseAnalytics.LogEvent(eventName);
            }
        }

        public void SendEvent(string label, Dictionary<string, object> parameters, float value)
        {
            // One slot more than the dictionary holds, reserved for the trailing "Value"
            // parameter; with two entries the array has three elements and index 2 receives it.
            Parameter[] paramArray = new Parameter[parameters.Count + 1];

            // Each entry is converted by its exact runtime type: strings stay strings, float and
            // double become double, int and long become long, and key and value at the same index
            // i belong together.
            for (int i = 0; i < parameters.Count; i++)
            {
                if (parameters.Values.ElementAt(i).GetType() == typeof(string))
                {
                    paramArray[i] = new Parameter(parameters.Keys.ElementAt(i), parameters.Values.ElementAt(i).ToString());
                }
                else if (parameters.Values.ElementAt(i).GetType() == typeof(float) || parameters.Values.ElementAt(i).GetType() == typeof(double))
                {
                    paramArray[i] = new Parameter(parameters.Keys.ElementAt(i), Convert.ToDouble(parameters.Values.ElementAt(i)));
                }
                else if (parameters.Values.ElementAt(i).GetType() == typeof(int) || parameters.Values.ElementAt(i).GetType() == typeof(long))
                {
                    paramArray[i] = new Parameter(parameters.Keys.ElementAt(i), Convert.ToInt64(parameters.Values.ElementAt(i)));
                }
                else
                {
                    // Any other type, such as short, bool or decimal, abandons the whole event, so
                    // nothing is sent.
                    Debug.LogWarning("Parameter type must be string, float, double, int or long.");
                    return;
                }
            }

            paramArray[parameters.Count] = new Parameter("Value", value);

            // Conversion above runs even when not initialized; the flag only decides whether the
            // built array is sent.
            if (_initialized)
            {
                FirebaseAnalytics.LogEvent(label, paramArray);
            }
        }

        /// <summary>
        /// Same conversion as the overload above but without the extra Value slot, and an
        /// unsupported type is reported as an error rather than a warning.
        /// </summary>
        public void SendEvent(string label, Dictionary<string, object> parameters)
        {
            Parameter[] paramArray = new Parameter[parameters.Count];

            for (int i = 0; i < parameters.Count; i++)
            {
                if (parameters.Values.ElementAt(i).GetType() == typeof(string))
                {
                    paramArray[i] = new Parameter(parameters.Keys.ElementAt(i), parameters.Values.ElementAt(i).ToString());
                }
                else if (parameters.Values.ElementAt(i).GetType() == typeof(float) || parameters.Values.ElementAt(i).GetType() == typeof(double))
                {
                    paramArray[i] = new Parameter(parameters.Keys.ElementAt(i), Convert.ToDouble(parameters.Values.ElementAt(i)));
                }
                else if (parameters.Values.ElementAt(i).GetType() == typeof(int) || parameters.Values.ElementAt(i).GetType() == typeof(long))
                {
                    paramArray[i] = new Parameter(parameters.Keys.ElementAt(i), Convert.ToInt64(parameters.Values.ElementAt(i)));
                }
                else
                {
                    Debug.LogError("FirebaseAnalyticsHandler - SendEvent with Value - Parameter type must be string, float, double, int, long");
                    return;
                }
            }

            if (_initialized)
            {
                FirebaseAnalytics.LogEvent(label, paramArray);
            }
        }

        /// <summary>
        /// Treats valueList as ascending thresholds and stores the largest one that value reaches,
        /// as text. With [0, 10, 50]: 60 stores "50", 25 stops the loop at i = 2 and stores "10",
        /// and -5 stops at i = 0 so nothing is set. An empty list throws at index Count - 1.
        /// </summary>
        public void SetUserProperty(string propertyLabel, int value, List<int> valueList)
        {
            if (value >= valueList[valueList.Count - 1])
            {
                if (_initialized)
                {
                    FirebaseAnalytics.SetUserProperty(propertyLabel, valueList[valueList.Count - 1].ToString());
                }
            }
            else
            {
                for (int i = 0; i < valueList.Count; i++)
                {
                    if (value < valueList[i])
                    {
                        if (_initialized && i > 0)
                        {
                            FirebaseAnalytics.SetUserProperty(propertyLabel, valueList[i - 1].ToString());
                        }
                        break;
                    }
                }
            }
        }

        public void SetUserProperty(string propertyLabel, string value)
        {
            if (_initialized)
            {
                FirebaseAnalytics.SetUserProperty(propertyLabel, value);
            }
        }

        /// <summary>
        /// Same threshold lookup as the int SetUserProperty, but thresholds come from the
        /// dictionary values and the stored property is the key paired with the chosen threshold,
        /// so the dictionary must enumerate in ascending value order.
        /// </summary>
        public void SetCustomDimension(string label, int value, Dictionary<string, int> dimension)
        {
            if (value >= dimension.Values.ElementAt(dimension.Count - 1))
            {
                if (_initialized)
                {
                    FirebaseAnalytics.SetUserProperty(label, dimension.Keys.ElementAt(dimension.Count - 1));
                }
            }
            else
            {
                for (int i = 0; i < dimension.Count; i++)
                {
                    if (value < dimension.Values.ElementAt(i))
                    {
                        if (_initialized && i > 0)
                        {
                            FirebaseAnalytics.SetUserProperty(label, dimension.Keys.ElementAt(i - 1));
                        }
                        break;
                    }
                }
            }
        }
    }
}
