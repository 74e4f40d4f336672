// Stand-in for the HOTween plug-in (Holoville.HOTween): a tween of named fields or properties of one target.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    /// <summary>
    /// Tweens the named members of <see cref="target"/> from their value when it starts (after its
    /// delay) to the end values of its TweenParms, or by them when relative. A From tweener runs
    /// the other way: from the given values to the ones the target had when it was made.
    /// </summary>
    public class Tweener : ABSTweenComponent
    {
        private readonly object _target;
        private readonly List<PropTween> _props = new List<PropTween>();
        private readonly bool _isFrom;
        private readonly float _delay;
        private float _delayLeft;
        private readonly Func<float, float> _ease;
        private readonly TweenParms _parms;

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
        {
            _target = target;
            _parms = parms ?? new TweenParms();
            _isFrom = isFrom;
            SetDuration(duration);
            SetLoops(_parms.LoopCount, _parms.LoopTypeValue);
            _delay = _parms.DelayTime;
            _delayLeft = _delay;
            _ease = _parms.EaseFunction;
            if (_parms.OnCompleteSlot != null)
            {
                SetCallback(CallbackType.OnComplete, _parms.OnCompleteSlot);
            }
            foreach (TweenParms.PropSpec spec in _parms.Props)
            {
                _props.Add(new PropTween(spec));
            }
            if (_isFrom)
            {
                // From tweens take hold at once: the target jumps to the given values now.
                EnsureStarted();
                ApplyAt(0, 0f);
            }
        }

        /// <summary>The object whose members are tweened.</summary>
        public object target
        {
            get { return _target; }
        }

        internal override float DelayTime
        {
            get { return _delay; }
        }

        protected override bool ConsumeDelay(ref float dt)
        {
            if (_delayLeft <= 0f)
            {
                return true;
            }
            _delayLeft -= dt;
            if (_delayLeft > 0f)
            {
                return false;
            }
            dt = -_delayLeft;
            _delayLeft = 0f;
            return true;
        }

        protected override void SkipDelay()
        {
            _delayLeft = 0f;
        }

        internal override bool IsTargetGone()
        {
            return UnityPlugs.IsDeadEngineObject(_target);
        }

        protected override void Startup()
        {
            foreach (PropTween prop in _props)
            {
                prop.Start(_target, _isFrom);
            }
        }

        protected override void ApplyAt(int loopIndex, float loopTime)
        {
            if (IsTargetGone())
            {
                return;
            }
            _parms.EnforceKeepStates();
            float n = LoopProgress;
            float factor;
            if (!IsBackLoop(loopIndex))
            {
                factor = _ease(n);
            }
            else if (LoopTypeValue == LoopType.YoyoInverse)
            {
                factor = 1f - _ease(n);
            }
            else
            {
                factor = _ease(1f - n);
            }
            int step = LoopTypeValue == LoopType.Incremental ? loopIndex : 0;
            foreach (PropTween prop in _props)
            {
                prop.Apply(_target, step, factor);
            }
        }

        /// <summary>One tweened member: where it starts and ends.</summary>
        private sealed class PropTween
        {
            private readonly TweenParms.PropSpec _spec;
            private MemberAccessor _accessor;
            private ValuePlug _plug;
            private object _start;
            private object _end;

            internal PropTween(TweenParms.PropSpec spec)
            {
                _spec = spec;
            }

            internal void Start(object target, bool isFrom)
            {
                _accessor = MemberAccessor.Find(target, _spec.Name);
                if (_accessor == null)
                {
                    UnityPlugs.Warn("HOTween: " + (target == null ? "null" : target.GetType().Name) + " has no field or property \"" + _spec.Name + "\" to tween");
                    return;
                }
                _plug = ValuePlug.For(_accessor.ValueType);
                object given = _plug.Convert(_spec.Value);
                if (given == null)
                {
                    UnityPlugs.Warn("HOTween: cannot tween \"" + _spec.Name + "\" of type " + _accessor.ValueType.Name + " to " + (_spec.Value == null ? "null" : _spec.Value.GetType().Name));
                    _accessor = null;
                    return;
                }
                object current = _plug.Read(_accessor.Get(target));
                object other = _spec.IsRelative ? _plug.Add(current, given) : given;
                if (isFrom)
                {
                    _start = other;
                    _end = current;
                }
                else
                {
                    _start = current;
                    _end = other;
                }
            }

            internal void Apply(object target, int step, float factor)
            {
                if (_accessor == null)
                {
                    return;
                }
                object from = step == 0 ? _start : _plug.Lerp(_start, _end, step);
                object to = step == 0 ? _end : _plug.Lerp(_start, _end, step + 1);
                _accessor.Set(target, _plug.Write(_plug.Interpolate(from, to, factor)));
            }
        }
    }
}
