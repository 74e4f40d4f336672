// Stand-in for the HOTween plug-in (Holoville.HOTween): the data handed to a callback that was given parameters.
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    /// <summary>Passed to a TweenCallbackWParms: the parameters given with the callback.</summary>
    public class TweenEvent
    {
        private readonly object[] _parms;

        internal TweenEvent(ABSTweenComponent tween, object[] parms)
        {
            _parms = parms;
        }

        /// <summary>The parameters given together with the callback (null when none were).</summary>
        public object[] parms
        {
            get { return _parms; }
        }
    }
}
