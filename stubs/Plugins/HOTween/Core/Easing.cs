// Stand-in for the HOTween plug-in (Holoville.HOTween.Core): the easing curves as plain math.
using System;
using Holoville.HOTween;

namespace Holoville.HOTween.Core
{
    /// <summary>Maps the normalised time t (0..1) of a loop to the factor of the change applied.</summary>
    internal static class Easing
    {
        /// <summary>
        /// The Back overshoot is fixed at this value here, while HOTween lets TweenParms.Ease give
        /// each tween its own overshoot.
        /// </summary>
        private const float BackOvershoot = 1.70158f;

        internal static float Evaluate(EaseType easeType, float t)
        {
            double x = t;
            switch (easeType)
            {
                case EaseType.EaseInSine:
                    return (float)(1.0 - Math.Cos(x * Math.PI / 2.0));
                case EaseType.EaseOutSine:
                    return (float)Math.Sin(x * Math.PI / 2.0);
                case EaseType.EaseInOutSine:
                    return (float)(-(Math.Cos(Math.PI * x) - 1.0) / 2.0);
                case EaseType.EaseInQuad:
                    return (float)(x * x);
                case EaseType.EaseOutQuad:
                    return (float)(1.0 - (1.0 - x) * (1.0 - x));
                case EaseType.EaseInOutQuad:
                    return (float)(x < 0.5 ? 2.0 * x * x : 1.0 - Math.Pow(-2.0 * x + 2.0, 2.0) / 2.0);
                case EaseType.EaseOutCubic:
                    return (float)(1.0 - Math.Pow(1.0 - x, 3.0));
                case EaseType.EaseInOutCubic:
                    return (float)(x < 0.5 ? 4.0 * x * x * x : 1.0 - Math.Pow(-2.0 * x + 2.0, 3.0) / 2.0);
                case EaseType.EaseInExpo:
                    return x <= 0.0 ? 0f : (float)Math.Pow(2.0, 10.0 * x - 10.0);
                case EaseType.EaseOutExpo:
                    return x >= 1.0 ? 1f : (float)(1.0 - Math.Pow(2.0, -10.0 * x));
                case EaseType.EaseInBack:
                    return (float)((BackOvershoot + 1.0) * x * x * x - BackOvershoot * x * x);
                case EaseType.EaseOutBack:
                    {
                        double y = x - 1.0;
                        return (float)(1.0 + (BackOvershoot + 1.0) * y * y * y + BackOvershoot * y * y);
                    }
                // HOTween also has curves such as Elastic and Bounce, which this stub's EaseType
                // does not name.
                default:
                    // Linear, and AnimationCurve without a curve.
                    return t;
            }
        }
    }
}
