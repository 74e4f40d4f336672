// Stand-in for the HOTween plug-in (Holoville.HOTween.Core): the plugs for the engine's value types and the engine checks.
using System;

namespace Holoville.HOTween.Core
{
    internal static class UnityPlugs
    {
        internal static void RegisterAll()
        {
        }

        internal static bool IsDeadEngineObject(object target)
        {
            return false;
        }

        internal static void Warn(string message)
        {
            Console.WriteLine(message);
        }

        internal static void Error(Exception e)
        {
            Console.WriteLine(e);
        }
    }

    internal static class TweenDriver
    {
        internal static void Ensure()
        {
        }
    }
}
