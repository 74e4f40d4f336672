// Temporary stand-in for the lead's UnityEngine.EngineLoop (stubs/UnityEngine/Core/EngineLoop.cs): delete once that lands.
using System;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static string RewriteUrl(string url)
        {
            return url;
        }

        public static void BeginRequest()
        {
        }

        public static void EndRequest()
        {
        }

        public static void Post(Action action)
        {
            action();
        }
    }
}
