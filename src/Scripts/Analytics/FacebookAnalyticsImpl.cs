/*
 * Sends analytics to Facebook through its Unity SDK and accepts only the Marketing category. The
 * SDK is activated at startup and again on each resume. Custom events and real-money purchases are
 * forwarded to Facebook, and each forwarded event is also written to ScLogger as JSON. Identify,
 * session tracking, virtual payments and Terminate do nothing.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Log;
using Facebook.Unity;
using JsonFx.Json;
using FBInit = Facebook.Unity.InitDelegate;

namespace Assets.Scripts.Analytics
{
    public class FacebookAnalyticsImpl : IAnalyticsSystem
    {
        public void Initialize()
        {
            // ActivateApp is passed as the init callback, so activation waits until the SDK
            // finishes initializing; if it is already initialized, the app is activated directly.
            if (!FB.IsInitialized)
                FB.Init(FB.ActivateApp);
            else
                FB.ActivateApp();
        }

        public void Identify(string customerId, string customerName, string userId)
        {
           
        }

        public void Terminate()
        {
            
        }

        public void ApplicationPaused(bool pauseStatus)
        {
            // Only a resume, where pauseStatus is false, activates the app again; going into pause
            // does nothing.
            if (!pauseStatus)
            {
                if (!FB.IsInitialized)
                    FB.Init(FB.ActivateApp);
                else
                    FB.ActivateApp();
            }
        }

        public void TrackEvent(string type, Dictionary<string, object> properties)
        {
            // Properties go to Facebook as event parameters, with null as the value to sum.
            FB.LogAppEvent(type, null, properties);
            // The properties are converted through AnalyticsController only to build the log line;
            // Facebook has already received the original dictionary.
            var json = new JSONObject(AnalyticsController.Instance.ConvertFromObjectsDictionary(properties));
            ScLogger.I("Facebook: \nevent name : " + type + ";\nproperties: " + json, ScLogger.ModuleType.Unknown);
        }

        public void TrackEvent(string type, Dictionary<string, object> properties, double timeStamp)
        {
            // The timestamp is not sent to Facebook; it only appears in the log line.
            FB.LogAppEvent(type, null, properties);
            var json = new JSONObject(AnalyticsController.Instance.ConvertFromObjectsDictionary(properties));
            ScLogger.I(
                "Facebook: \nevent name : " + type + ";\nproperties: " + json +
                "\ntimestamp: " + timeStamp, ScLogger.ModuleType.Unknown);
        }

        public void TrackSessionStart()
        {

        }

        public void TrackSessionEnd()
        {
            
        }

        public void TrackVirtualPayment(string currency, long amount, string itemName, string itemType)
        {
            
        }

        public void TrackRealMoneyPayment(string currency, decimal amount, string itemName)
        {
            // The decimal amount is cast to float because LogPurchase takes a float, so very
            // precise amounts are rounded.
            FB.LogPurchase((float)amount, currency, new Dictionary<string, object>{{"itemName",itemName}});

            var properties = new Dictionary<string, string>()
            {
                {"currency", currency},
                {"amount", amount.ToString()},
                {"itemName", itemName}
            };
            var json = new JSONObject(properties);

            ScLogger.I("Facebook: \nevent name : TrackRealMoneyPayment;\nproperties: " + json
                , ScLogger.ModuleType.Unknown);
        }

        public bool CanHandleHugeAmountOfCategories()
        {
            return true;
        }

        public bool FitCategory(AnalyticsType category)
        {
            // Only Marketing events reach this system.
            return category == AnalyticsType.Marketing;
        }
    }
}
