// Stand-in for the HOTween plug-in (Holoville.HOTween.Core): the callback delegate shapes.
using Holoville.HOTween;

namespace Holoville.HOTween.Core
{
    /// <summary>The shapes of the callbacks that tweens and sequences call.</summary>
    public static class TweenDelegate
    {
        /// <summary>A callback without parameters.</summary>
        public delegate void TweenCallback();

        /// <summary>A callback that receives the parameters given with it.</summary>
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }

    /// <summary>One attached callback: either shape, with its parameters.</summary>
    internal sealed class CallbackSlot
    {
        private readonly TweenDelegate.TweenCallback _plain;
        private readonly TweenDelegate.TweenCallbackWParms _withParms;
        private readonly object[] _parms;

        internal CallbackSlot(TweenDelegate.TweenCallback plain)
        {
            _plain = plain;
        }

        internal CallbackSlot(TweenDelegate.TweenCallbackWParms withParms, object[] parms)
        {
            _withParms = withParms;
            _parms = parms;
        }

        internal void Invoke(ABSTweenComponent owner)
        {
            if (_plain != null)
            {
                _plain();
            }
            else if (_withParms != null)
            {
                _withParms(new TweenEvent(owner, _parms));
            }
        }
    }
}
