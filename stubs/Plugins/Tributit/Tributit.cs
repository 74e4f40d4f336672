// Stand-in for the Tributit attribution SDK: no network here, so tracked events are not sent.
using System;
using System.Collections.Generic;

namespace Tributit
{
    /// <summary>Attribution tracking; with no network nothing is sent.</summary>
    public static class Tributit
    {
        /// <summary>The event is not sent; onComplete, when given, is told so (false).</summary>
        public static void Track(string eventName, Dictionary<string, object> properties, Action<bool> onComplete)
        {
            if (onComplete != null)
            {
                onComplete(false);
            }
        }
    }
}
