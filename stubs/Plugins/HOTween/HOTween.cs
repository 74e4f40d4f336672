// Stand-in for the HOTween plug-in (Holoville.HOTween): the entry point that makes tweens and advances them each frame.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    /// <summary>
    /// Makes tweeners and keeps the live tweens. Every frame a hidden "HOTween" object advances them
    /// by Time.deltaTime; tweens whose target was destroyed are killed.
    /// </summary>
    public static class HOTween
    {
        private static readonly List<ABSTweenComponent> _live = new List<ABSTweenComponent>();

        /// <summary>Tweens the members named in p_parms from their current values; it plays at once.</summary>
        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            Tweener tweener = new Tweener(p_target, p_duration, p_parms, false);
            Register(tweener);
            return tweener;
        }

        /// <summary>Tweens one member to p_endVal with the default ease.</summary>
        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
        }

        /// <summary>Tweens one member to p_endVal, or by it when relative.</summary>
        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal, bool p_isRelative)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal, p_isRelative));
        }

        /// <summary>Tweens one member to (or by) p_endVal with the given ease.</summary>
        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal, bool p_isRelative, EaseType p_easeType)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal, p_isRelative).Ease(p_easeType));
        }

        /// <summary>Tweens one member to (or by) p_endVal with the given ease, after p_delay seconds.</summary>
        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal, bool p_isRelative, EaseType p_easeType, float p_delay)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal, p_isRelative).Ease(p_easeType).Delay(p_delay));
        }

        /// <summary>Sets the members named in p_parms to the given values now and tweens them back to their current ones.</summary>
        public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
        {
            Tweener tweener = new Tweener(p_target, p_duration, p_parms, true);
            Register(tweener);
            return tweener;
        }

        internal static void Register(ABSTweenComponent tween)
        {
            if (tween.IsDestroyed || _live.Contains(tween))
            {
                return;
            }
            _live.Add(tween);
            HOTweenDriver.Ensure();
        }

        internal static void Unregister(ABSTweenComponent tween)
        {
            _live.Remove(tween);
        }

        /// <summary>Advances every live tween by dt seconds; tweens made meanwhile start on the next call.</summary>
        internal static void Update(float dt)
        {
            ABSTweenComponent[] snapshot = _live.ToArray();
            foreach (ABSTweenComponent tween in snapshot)
            {
                if (tween.IsDestroyed)
                {
                    continue;
                }
                if (tween.IsTargetGone())
                {
                    tween.Kill();
                    continue;
                }
                try
                {
                    tween.Step(dt);
                }
                catch (Exception e)
                {
                    UnityPlugs.Error(e);
                }
            }
        }

        /// <summary>Forgets every live tween (the driver object went away).</summary>
        internal static void Clear()
        {
            _live.Clear();
        }
    }
}
