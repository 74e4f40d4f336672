// Stand-in for the HOTween plug-in (Holoville.HOTween): a timeline that plays tweeners (and pauses) one after another.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    /// <summary>
    /// Appended tweens play one after another on the sequence's own timeline; a new sequence
    /// waits paused until Play. Each loop restarts from the beginning, or runs back on yoyo loops
    /// (Incremental sequences loop like Restart).
    /// </summary>
    public class Sequence : ABSTweenComponent
    {
        private readonly List<Item> _items = new List<Item>();
        private float _lastTime;

        public Sequence()
            : this(new SequenceParms())
        {
        }

        public Sequence(SequenceParms p_parms)
        {
            SequenceParms parms = p_parms ?? new SequenceParms();
            SetLoops(parms.LoopCount, parms.LoopTypeValue);
            SetPaused(true);
            HOTween.Register(this);
        }

        /// <summary>Adds a tweener (or sequence) to play after everything already in; returns the new duration.</summary>
        public float Append(ABSTweenComponent p_twMember)
        {
            if (p_twMember == null || p_twMember == this)
            {
                return duration;
            }
            if (p_twMember.Owner != null)
            {
                p_twMember.Owner.Detach(p_twMember);
            }
            HOTween.Unregister(p_twMember);
            p_twMember.Owner = this;
            _items.Add(new Item(p_twMember, duration));
            SetDuration(duration + p_twMember.Span);
            return duration;
        }

        /// <summary>Adds a pause of p_duration seconds after everything already in; returns the new duration.</summary>
        public float AppendInterval(float p_duration)
        {
            if (p_duration > 0f)
            {
                SetDuration(duration + p_duration);
            }
            return duration;
        }

        protected override void Startup()
        {
        }

        protected override void ApplyAt(int loopIndex, float loopTime)
        {
            float time = IsBackLoop(loopIndex) ? duration - loopTime : loopTime;
            bool forward = time >= _lastTime;
            _lastTime = time;
            // Moving forward, earlier tweens settle first; moving back, later ones are undone first,
            // so a member tweened by several of them ends with the value of the right one.
            if (forward)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    Position(_items[i], time);
                }
            }
            else
            {
                for (int i = _items.Count - 1; i >= 0; i--)
                {
                    Position(_items[i], time);
                }
            }
        }

        protected override void OnKilled()
        {
            foreach (Item item in _items)
            {
                item.Tween.Kill();
            }
        }

        private static void Position(Item item, float time)
        {
            if (item.Tween.IsTargetGone())
            {
                return;
            }
            float span = item.Tween.Span;
            float local = time - item.Start;
            if (local < 0f)
            {
                local = 0f;
            }
            if (local > span)
            {
                local = span;
            }
            item.Tween.SeekInSequence(local, time >= item.Start + span);
        }

        private void Detach(ABSTweenComponent member)
        {
            _items.RemoveAll(item => item.Tween == member);
            member.Owner = null;
        }

        private sealed class Item
        {
            internal Item(ABSTweenComponent tween, float start)
            {
                Tween = tween;
                Start = start;
            }

            internal ABSTweenComponent Tween { get; private set; }

            internal float Start { get; private set; }
        }
    }
}
