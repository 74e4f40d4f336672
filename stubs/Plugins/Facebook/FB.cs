// Stand-in for the Facebook Unity SDK (Facebook.Unity.FB): the SDK does not run in a desktop player, so it never initialises and logs nothing.
using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>Called when FB.Init has finished (never, here).</summary>
    public delegate void InitDelegate();

    /// <summary>The Facebook SDK entry point, as on a platform the SDK does not support: never initialised.</summary>
    public static class FB
    {
        /// <summary>False: the SDK cannot start here.</summary>
        public static bool IsInitialized
        {
            get { return false; }
        }

        /// <summary>The SDK cannot start here, so onInitComplete is never called and IsInitialized stays false.</summary>
        public static void Init(InitDelegate onInitComplete)
        {
        }

        /// <summary>Needs an initialised SDK: nothing is sent.</summary>
        public static void ActivateApp()
        {
        }

        /// <summary>Needs an initialised SDK: the event is not sent.</summary>
        public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters)
        {
        }

        /// <summary>Needs an initialised SDK: the purchase is not sent.</summary>
        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
        }
    }
}
