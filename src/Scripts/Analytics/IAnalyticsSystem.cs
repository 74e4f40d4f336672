/*
 * The contract each analytics service meets for AnalyticsController. The controller calls
 * Initialize once on registration, then fans out identification, sessions and payments. It uses
 * CanHandleHugeAmountOfCategories and FitCategory to pick which events the service receives.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Analytics
{
    /// <summary>
    /// One analytics service behind AnalyticsController.
    /// </summary>
    public interface IAnalyticsSystem
    {
        void Initialize();
        void Identify(string customerId, string customerName, string userId);
        void Terminate();
        void ApplicationPaused(bool pauseStatus);
        void TrackEvent(string type, Dictionary<string, object> properties);
        void TrackEvent(string type, Dictionary<string, object> properties, double timeStamp);
        void TrackSessionStart();
        void TrackSessionEnd();
        void TrackVirtualPayment(string currency, long amount, string itemName, string itemType);
        void TrackRealMoneyPayment(string currency, decimal amount, string itemName);
        /// <summary>
        /// When this returns false, only an event's first category is tested with FitCategory.
        /// </summary>
        bool CanHandleHugeAmountOfCategories();
        bool FitCategory(AnalyticsType category);
    }
}
