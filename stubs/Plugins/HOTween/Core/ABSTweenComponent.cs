// Stand-in for the HOTween plug-in (Holoville.HOTween.Core): the timeline shared by tweeners and sequences (play state, loops, callbacks).
using System.Collections;
using Holoville.HOTween;

namespace Holoville.HOTween.Core
{
    /// <summary>
    /// A tweener or a sequence: a timeline of one loop of <see cref="duration"/> seconds, repeated
    /// <see cref="loops"/> times (-1: for ever), advanced by the HOTween driver once per frame unless
    /// it belongs to a sequence, which positions it instead.
    /// </summary>
    public abstract class ABSTweenComponent
    {
        private float _duration;
        private int _loops = 1;
        private LoopType _loopType = LoopType.Restart;
        private int _loopIndex;
        private float _loopTime;
        private bool _isPaused;
        private bool _isComplete;
        private bool _isReversed;
        private bool _isDestroyed;
        private bool _hasStarted;
        private bool _atLoopEnd;
        private float _lastSeekTime = -1f;
        private bool _lastSeekAtEnd;
        private CallbackSlot _onStart;
        private CallbackSlot _onUpdate;
        private CallbackSlot _onStepComplete;
        private CallbackSlot _onComplete;

        /// <summary>The length of one loop, in seconds.</summary>
        public float duration
        {
            get { return _duration; }
        }

        /// <summary>The time reached inside the current loop, in seconds.</summary>
        public float elapsed
        {
            get { return _loopTime; }
        }

        /// <summary>True once every loop has been played (never for infinite loops).</summary>
        public bool isComplete
        {
            get { return _isComplete; }
        }

        /// <summary>The number of loops; -1 repeats for ever.</summary>
        public int loops
        {
            get { return _loops; }
            set { _loops = value; }
        }

        /// <summary>Resumes (or starts) playing.</summary>
        public void Play()
        {
            if (_isDestroyed)
            {
                return;
            }
            _isPaused = false;
        }

        /// <summary>Stops advancing, keeping the current values.</summary>
        public void Pause()
        {
            _isPaused = true;
        }

        /// <summary>Stops the tween for good and removes it from HOTween.</summary>
        public void Kill()
        {
            if (_isDestroyed)
            {
                return;
            }
            _isDestroyed = true;
            OnKilled();
            HOTween.Unregister(this);
        }

        /// <summary>Turns the playing direction around.</summary>
        public void Reverse()
        {
            _isReversed = !_isReversed;
        }

        /// <summary>Jumps to the given time of the whole timeline (loops included) and applies it; true when that is the end.</summary>
        public bool GoTo(float p_time)
        {
            if (_isDestroyed)
            {
                return false;
            }
            SkipDelay();
            EnsureStarted();
            float time = p_time < 0f ? 0f : p_time;
            if (_loops > 0 && time >= _duration * _loops)
            {
                _loopIndex = _loops - 1;
                _loopTime = _duration;
                _atLoopEnd = true;
                Apply();
                MarkComplete(false);
                return true;
            }
            _isComplete = false;
            PlaceAt(time);
            Apply();
            return false;
        }

        /// <summary>For a coroutine: <c>yield return tween.WaitForCompletion();</c> waits until the tween is complete or killed.</summary>
        public IEnumerator WaitForCompletion()
        {
            while (!_isComplete && !_isDestroyed)
            {
                yield return null;
            }
        }

        /// <summary>Attaches a callback to one of the tween's moments, replacing the one there.</summary>
        public void ApplyCallback(CallbackType p_callbackType, TweenDelegate.TweenCallback p_callback)
        {
            SetCallback(p_callbackType, new CallbackSlot(p_callback));
        }

        internal bool IsDestroyed
        {
            get { return _isDestroyed; }
        }

        internal bool HasStarted
        {
            get { return _hasStarted; }
        }

        /// <summary>The sequence this belongs to, if any.</summary>
        internal Sequence Owner { get; set; }

        /// <summary>The time this takes inside a sequence: its delay and all its loops (an infinite loop counts once).</summary>
        internal float Span
        {
            get { return DelayTime + _duration * (_loops > 0 ? _loops : 1); }
        }

        internal virtual float DelayTime
        {
            get { return 0f; }
        }

        protected void SetDuration(float value)
        {
            _duration = value < 0f ? 0f : value;
        }

        protected void SetLoops(int count, LoopType loopType)
        {
            _loops = count;
            _loopType = loopType;
        }

        protected LoopType LoopTypeValue
        {
            get { return _loopType; }
        }

        protected void SetPaused(bool value)
        {
            _isPaused = value;
        }

        internal void SetCallback(CallbackType type, CallbackSlot slot)
        {
            switch (type)
            {
                case CallbackType.OnStart:
                    _onStart = slot;
                    break;
                case CallbackType.OnUpdate:
                    _onUpdate = slot;
                    break;
                case CallbackType.OnStepComplete:
                    _onStepComplete = slot;
                    break;
                default:
                    _onComplete = slot;
                    break;
            }
        }

        /// <summary>True on the loops that run back towards the start (yoyo loops with an odd index).</summary>
        protected bool IsBackLoop(int loopIndex)
        {
            return (_loopType == LoopType.Yoyo || _loopType == LoopType.YoyoInverse) && loopIndex % 2 == 1;
        }

        /// <summary>Captures what the tween starts from; called once, when it first has to apply a position.</summary>
        protected abstract void Startup();

        /// <summary>Applies the values of the given loop at the given time inside it.</summary>
        protected abstract void ApplyAt(int loopIndex, float loopTime);

        /// <summary>How far through the current loop it is, 0..1 (for a loop of no length: 1 once its end is reached).</summary>
        protected float LoopProgress
        {
            get
            {
                if (_duration > 0f)
                {
                    float n = _loopTime / _duration;
                    return n > 1f ? 1f : n;
                }
                return _atLoopEnd ? 1f : 0f;
            }
        }

        /// <summary>Consumes the start delay; false while some of it remains. dt is left with what is left over.</summary>
        protected virtual bool ConsumeDelay(ref float dt)
        {
            return true;
        }

        protected virtual void SkipDelay()
        {
        }

        protected virtual void OnKilled()
        {
        }

        /// <summary>True when the target is gone (a destroyed engine object): the driver kills such tweens.</summary>
        internal virtual bool IsTargetGone()
        {
            return false;
        }

        internal void EnsureStarted()
        {
            if (_hasStarted)
            {
                return;
            }
            _hasStarted = true;
            Startup();
            Fire(_onStart);
        }

        /// <summary>Advances a tween that runs on its own by dt seconds (called by the driver).</summary>
        internal void Step(float dt)
        {
            if (_isDestroyed || _isPaused || Owner != null)
            {
                return;
            }
            if (_isComplete && !_isReversed)
            {
                return;
            }
            if (!ConsumeDelay(ref dt))
            {
                return;
            }
            EnsureStarted();
            if (_isReversed)
            {
                StepBackward(dt);
            }
            else
            {
                StepForward(dt);
            }
        }

        /// <summary>
        /// Positions a tween that belongs to a sequence: time is measured from where it was inserted
        /// (delay included) and atEnd says the sequence has reached or passed its end. Nothing is
        /// applied while a tween has not been reached, nor when its position did not change.
        /// </summary>
        internal void SeekInSequence(float time, bool atEnd)
        {
            if (_isDestroyed)
            {
                return;
            }
            if (!_hasStarted)
            {
                if (time <= 0f && !atEnd)
                {
                    return;
                }
            }
            else if (time == _lastSeekTime && atEnd == _lastSeekAtEnd)
            {
                return;
            }
            _lastSeekTime = time;
            _lastSeekAtEnd = atEnd;
            EnsureStarted();
            if (atEnd)
            {
                _loopIndex = _loops > 0 ? _loops - 1 : 0;
                _loopTime = _duration;
                _atLoopEnd = true;
                Apply();
                if (!_isComplete)
                {
                    MarkComplete(false);
                }
                return;
            }
            _isComplete = false;
            float local = time - DelayTime;
            PlaceAt(local < 0f ? 0f : local);
            Apply();
        }

        private void PlaceAt(float time)
        {
            _atLoopEnd = false;
            if (_duration <= 0f)
            {
                _loopIndex = 0;
                _loopTime = 0f;
                return;
            }
            int index = (int)(time / _duration);
            if (_loops > 0 && index > _loops - 1)
            {
                index = _loops - 1;
            }
            float inLoop = time - index * _duration;
            _loopIndex = index;
            _loopTime = inLoop > _duration ? _duration : inLoop;
        }

        private void StepForward(float dt)
        {
            float remaining = dt;
            while (true)
            {
                float space = _duration - _loopTime;
                if (remaining < space)
                {
                    _loopTime += remaining;
                    _atLoopEnd = false;
                    Apply();
                    return;
                }
                remaining -= space;
                _loopTime = _duration;
                _atLoopEnd = true;
                Apply();
                if (_isDestroyed)
                {
                    return;
                }
                if (_loops >= 0 && _loopIndex >= _loops - 1)
                {
                    MarkComplete(true);
                    return;
                }
                Fire(_onStepComplete);
                _loopIndex++;
                _loopTime = 0f;
                _atLoopEnd = false;
                if (_duration <= 0f)
                {
                    // A loop of no length: one per frame, so infinite ones cannot spin.
                    return;
                }
            }
        }

        private void StepBackward(float dt)
        {
            _isComplete = false;
            float remaining = dt;
            while (true)
            {
                if (remaining < _loopTime)
                {
                    _loopTime -= remaining;
                    _atLoopEnd = false;
                    Apply();
                    return;
                }
                remaining -= _loopTime;
                _loopTime = 0f;
                _atLoopEnd = false;
                Apply();
                if (_isDestroyed)
                {
                    return;
                }
                if (_loopIndex <= 0)
                {
                    // Back at the very start: it rests there until played forward again.
                    _isPaused = true;
                    return;
                }
                _loopIndex--;
                _loopTime = _duration;
                _atLoopEnd = true;
                if (_duration <= 0f)
                {
                    return;
                }
            }
        }

        private void Apply()
        {
            ApplyAt(_loopIndex, _loopTime);
            Fire(_onUpdate);
        }

        private void MarkComplete(bool mayAutoKill)
        {
            _isComplete = true;
            Fire(_onComplete);
            if (mayAutoKill && Owner == null && !_isReversed)
            {
                Kill();
            }
        }

        private void Fire(CallbackSlot slot)
        {
            if (slot != null)
            {
                slot.Invoke(this);
            }
        }
    }
}
