/*
 * Fans analytics calls out to a list of analytics systems. LateAwake registers each system through
 * AddSystem, which keeps it only if its Initialize does not throw. Identification, session and
 * payment calls go to every kept system, while events pass through Fits and reach only the systems
 * that take one of their categories. _sessionStarted pairs each session end with an earlier start,
 * and quitting ends the session before each system is terminated. ConvertFromObjectsDictionary is
 * a separate helper that turns property values into strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Assets.Scripts.Engine;
using Assets.Scripts.Log;

namespace Assets.Scripts.Analytics
{
    /// <summary>
    /// Hands analytics to every analytics system: identification, sessions and payments go to all of
    /// them, an event only to the systems that fit one of its categories.
    /// </summary>
    public class AnalyticsController : UnitySingleton<AnalyticsController>
    {
        /// <summary>
        /// Holds only the systems whose Initialize returned normally. Calls go out in the order the
        /// systems were registered.
        /// </summary>
        private readonly List<IAnalyticsSystem> _systems = new List<IAnalyticsSystem>();
        /// <summary>
        /// Set by TrackSessionStart and cleared by TrackSessionEnd, so each start yields at most
        /// one end.
        /// </summary>
        private bool _sessionStarted;

        protected override void LateAwake()
        {
            base.LateAwake();
            DontDestroyAfterLogout();

            // If the first system throws on Initialize, it is logged and left out, and the second
            // is still registered.
            AddSystem(new InfinarionAnalyticsImpl());
            AddSystem(new FacebookAnalyticsImpl());
        }

        public void Identify(string customerId, string customerName, string userId)
        {
            foreach (IAnalyticsSystem system in _systems)
            {
                system.Identify(customerId, customerName, userId);
            }
        }

        public void TrackSessionStart()
        {
            _sessionStarted = true;
            foreach (IAnalyticsSystem system in _systems)
            {
                system.TrackSessionStart();
            }
        }

        /// <summary>
        /// Ends the session only if one was started, so a logout before login sends nothing.
        /// </summary>
        public void TrackSessionEnd()
        {
            if (!_sessionStarted)
            {
                return;
            }

            // Cleared before the loop, so a second end, such as a quit after a logout, sends
            // nothing.
            _sessionStarted = false;
            foreach (IAnalyticsSystem system in _systems)
            {
                system.TrackSessionEnd();
            }
        }

        /// <summary>
        /// An event with null or empty categories reaches no system.
        /// </summary>
        public void TrackEvent(string type, Dictionary<string, object> properties, AnalyticsType[] categories)
        {
            foreach (IAnalyticsSystem system in _systems)
            {
                if (Fits(system, categories))
                {
                    system.TrackEvent(type, properties);
                }
            }
        }

        public void TrackEvent(string type, Dictionary<string, object> properties, AnalyticsType[] categories, double timeStamp)
        {
            foreach (IAnalyticsSystem system in _systems)
            {
                if (Fits(system, categories))
                {
                    system.TrackEvent(type, properties, timeStamp);
                }
            }
        }

        public void TrackVirtualPayment(string currency, long amount, string itemName, string itemType)
        {
            foreach (IAnalyticsSystem system in _systems)
            {
                system.TrackVirtualPayment(currency, amount, itemName, itemType);
            }
        }

        public void TrackRealMoneyPayment(string currency, decimal amount, string itemName)
        {
            foreach (IAnalyticsSystem system in _systems)
            {
                system.TrackRealMoneyPayment(currency, amount, itemName);
            }
        }

        /// <summary>
        /// Turns event properties into strings for logging and JSON: numbers in invariant culture,
        /// lists as "[a,b]", null as "null".
        /// </summary>
        public Dictionary<string, string> ConvertFromObjectsDictionary(Dictionary<string, object> properties)
        {
            var result = new Dictionary<string, string>();
            if (properties == null)
            {
                return result;
            }

            foreach (KeyValuePair<string, object> property in properties)
            {
                result[property.Key] = ConvertToString(property.Value);
            }
            return result;
        }

        private static string ConvertToString(object value)
        {
            if (value == null)
            {
                return "null";
            }

            if (value is string)
            {
                return (string)value;
            }

            // Strings are handled above because a string is itself IEnumerable and would otherwise
            // come out as a list of its characters.
            IEnumerable items = value as IEnumerable;
            if (items != null)
            {
                var builder = new StringBuilder("[");
                bool first = true;
                foreach (object item in items)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    // Recursive, so nested lists stay nested. A list holding 1, null and a list
                    // containing 2.5 gives "[1,null,[2.5]]".
                    builder.Append(ConvertToString(item));
                    first = false;
                }
                return builder.Append(']').ToString();
            }

            // Invariant culture keeps the decimal point whatever the device locale, so 2.5 always
            // gives "2.5".
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A system that cannot take many categories is judged by the event's first category only.
        /// </summary>
        private static bool Fits(IAnalyticsSystem system, AnalyticsType[] categories)
        {
            if (categories == null || categories.Length == 0)
            {
                return false;
            }

            // For example, categories {Marketing, General} reach such a system only if it fits
            // Marketing.
            if (!system.CanHandleHugeAmountOfCategories())
            {
                return system.FitCategory(categories[0]);
            }

            foreach (AnalyticsType category in categories)
            {
                if (system.FitCategory(category))
                {
                    return true;
                }
            }
            return false;
        }

        private void AddSystem(IAnalyticsSystem system)
        {
            try
            {
                // The system is added only after Initialize returns, so one that throws never
                // receives calls.
                system.Initialize();
                _systems.Add(system);
            }
            catch (Exception e)
            {
                ScLogger.E("Analytics system " + system.GetType().Name + " failed to start: " + e.Message, ScLogger.ModuleType.Analytics);
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            foreach (IAnalyticsSystem system in _systems)
            {
                system.ApplicationPaused(pauseStatus);
            }
        }

        private void OnApplicationQuit()
        {
            // Ends the session first, so each system gets its session end before Terminate.
            TrackSessionEnd();
            foreach (IAnalyticsSystem system in _systems)
            {
                system.Terminate();
            }
        }
    }
}
