/*
 * Sends analytics to Infinario through its singleton instance and accepts only the General
 * category. Initialize configures the SDK with the project id from PrefsManager and the launcher's
 * full version. Identify sets the customer identity and a visible_name attribute. Events with or
 * without a timestamp, session start and end, and virtual payments go straight to the SDK.
 * Real-money payments, pause and Terminate do nothing.
 */
using System.Collections.Generic;
using Assets.Plugins;
using Assets.Scripts.Engine;
using Assets.Scripts.Launchie;
using Infinario;
using JsonFx.Json;

namespace Assets.Scripts.Analytics
{
    public class InfinarionAnalyticsImpl : IAnalyticsSystem
    {
        public void Initialize()
        {
            Infinario.Infinario infinario = Infinario.Infinario.GetInstance();
            infinario.Initialize(PrefsManager.Instance.InfinarioId, SimpleSingleton<LaunchieSettings>.Instance.FullVersion);
        }

        public void Identify(string customerId, string customerName, string userId)
        {
            // When a registered customer id exists, both that id and the user id go into the
            // identity; otherwise the user id alone identifies the customer.
            if (customerId != null)
            {
                Infinario.Infinario.GetInstance().Identify(new Dictionary<string, object> {
                    {Constants.ID_REGISTERED, customerId},
                    {Constants.ID_USER, userId}
                });
            }
            else
            {
                Infinario.Infinario.GetInstance().Identify(new Dictionary<string, object> {
                    {Constants.ID_USER, userId}
                });
            }

            // The name is written as a customer attribute after identifying, in both branches,
            // even when customerName is null.
            Infinario.Infinario.GetInstance().Update(new Dictionary<string, object> 
            {
                {"visible_name", customerName}
            });
        }

        public void Terminate()
        {
            
        }

        public void ApplicationPaused(bool pauseStatus)
        {
            
        }

        public void TrackEvent(string type, Dictionary<string, object> properties)
        {
            Infinario.Infinario.GetInstance().Track(type, properties);
        }

        public void TrackEvent(string type, Dictionary<string, object> properties, double timeStamp)
        {
            // The caller's timestamp is forwarded to Infinario.
            Infinario.Infinario.GetInstance().Track(type, properties, timeStamp);
        }

        public void TrackSessionStart()
        {
            Infinario.Infinario.GetInstance().TrackSessionStart();
        }

        public void TrackSessionEnd()
        {
            Infinario.Infinario.GetInstance().TrackSessionEnd();
        }

        public void TrackVirtualPayment(string currency, long amount, string itemName, string itemType)
        {
            Infinario.Infinario.GetInstance().TrackVirtualPayment(currency, amount, itemName, itemType);
        }

        /// <summary>
        /// Real-money purchases are not sent to Infinario.
        /// </summary>
        public void TrackRealMoneyPayment(string currency, decimal amount, string itemName)
        {

        }

        public bool CanHandleHugeAmountOfCategories()
        {
            return true;
        }

        public bool FitCategory(AnalyticsType category)
        {
            // Only General events reach this system.
            return category == AnalyticsType.General;
        }
    }
}
