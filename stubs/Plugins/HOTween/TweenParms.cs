// Stand-in for the HOTween plug-in (Holoville.HOTween): the chainable settings of a tweener (props, ease, delay, loops, callbacks).
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>What a tweener does: each method sets one thing and returns the same object for chaining.</summary>
    public class TweenParms
    {
        private readonly List<PropSpec> _props = new List<PropSpec>();
        private EaseType _easeType = EaseType.EaseOutQuad;
        private Func<float, float> _curveEase;
        private float _delay;
        private int _loops = 1;
        private LoopType _loopType = LoopType.Restart;
        private CallbackSlot _onComplete;
        private readonly List<GameObject> _keepEnabled = new List<GameObject>();
        private readonly List<GameObject> _keepDisabled = new List<GameObject>();

        /// <summary>Tweens the field or property named p_propName to p_endVal.</summary>
        public TweenParms Prop(string p_propName, object p_endVal)
        {
            return Prop(p_propName, p_endVal, false);
        }

        /// <summary>Tweens the field or property named p_propName to p_endVal, or by it when relative.</summary>
        public TweenParms Prop(string p_propName, object p_endVal, bool relative)
        {
            _props.Add(new PropSpec(p_propName, p_endVal, relative));
            return this;
        }

        /// <summary>The easing curve (EaseOutQuad when not set).</summary>
        public TweenParms Ease(EaseType p_easeType)
        {
            _easeType = p_easeType;
            _curveEase = null;
            return this;
        }

        /// <summary>Eases by an animation curve evaluated over 0..1 (a curve without keys eases linearly).</summary>
        public TweenParms Ease(AnimationCurve p_animCurve)
        {
            _easeType = EaseType.AnimationCurve;
            if (p_animCurve == null || p_animCurve.length == 0)
            {
                _curveEase = null;
            }
            else
            {
                _curveEase = p_animCurve.Evaluate;
            }
            return this;
        }

        /// <summary>Seconds to wait before the tween starts.</summary>
        public TweenParms Delay(float p_delay)
        {
            _delay = p_delay < 0f ? 0f : p_delay;
            return this;
        }

        /// <summary>Plays p_loops times (-1: for ever), each loop starting again from the start.</summary>
        public TweenParms Loops(int p_loops)
        {
            return Loops(p_loops, LoopType.Restart);
        }

        /// <summary>Plays p_loops times (-1: for ever) in the given way.</summary>
        public TweenParms Loops(int p_loops, LoopType p_loopType)
        {
            _loops = p_loops;
            _loopType = p_loopType;
            return this;
        }

        /// <summary>Called once every loop has played.</summary>
        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
        {
            _onComplete = new CallbackSlot(p_function);
            return this;
        }

        /// <summary>Called once every loop has played, with a TweenEvent carrying p_funcParms.</summary>
        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, object[] p_funcParms)
        {
            _onComplete = new CallbackSlot(p_function, p_funcParms);
            return this;
        }

        /// <summary>Keeps p_gameObject active while the tween plays.</summary>
        public TweenParms KeepEnabled(GameObject p_gameObject)
        {
            if (p_gameObject != null)
            {
                _keepDisabled.Remove(p_gameObject);
                _keepEnabled.Add(p_gameObject);
            }
            return this;
        }

        /// <summary>Keeps p_gameObject inactive while the tween plays.</summary>
        public TweenParms KeepDisabled(GameObject p_gameObject)
        {
            if (p_gameObject != null)
            {
                _keepEnabled.Remove(p_gameObject);
                _keepDisabled.Add(p_gameObject);
            }
            return this;
        }

        internal sealed class PropSpec
        {
            internal PropSpec(string name, object value, bool isRelative)
            {
                Name = name;
                Value = value;
                IsRelative = isRelative;
            }

            internal string Name { get; private set; }

            internal object Value { get; private set; }

            internal bool IsRelative { get; private set; }
        }

        internal List<PropSpec> Props
        {
            get { return _props; }
        }

        internal float DelayTime
        {
            get { return _delay; }
        }

        internal int LoopCount
        {
            get { return _loops; }
        }

        internal LoopType LoopTypeValue
        {
            get { return _loopType; }
        }

        internal CallbackSlot OnCompleteSlot
        {
            get { return _onComplete; }
        }

        internal Func<float, float> EaseFunction
        {
            get
            {
                if (_curveEase != null)
                {
                    return _curveEase;
                }
                EaseType easeType = _easeType;
                return t => Easing.Evaluate(easeType, t);
            }
        }

        /// <summary>Keeps the objects given to KeepEnabled / KeepDisabled in that state while the tween plays.</summary>
        internal void EnforceKeepStates()
        {
            foreach (GameObject go in _keepEnabled)
            {
                if (go != null && !go.activeSelf)
                {
                    go.SetActive(true);
                }
            }
            foreach (GameObject go in _keepDisabled)
            {
                if (go != null && go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }
    }
}
