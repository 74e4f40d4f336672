// Stand-in for the HOTween plug-in (Holoville.HOTween): the chainable settings of a sequence.
namespace Holoville.HOTween
{
    /// <summary>What a sequence does: each method sets one thing and returns the same object for chaining.</summary>
    public class SequenceParms
    {
        private int _loops = 1;
        private LoopType _loopType = LoopType.Restart;

        /// <summary>Plays the sequence p_loops times (-1: for ever), each loop starting again from the start.</summary>
        public SequenceParms Loops(int p_loops)
        {
            return Loops(p_loops, LoopType.Restart);
        }

        /// <summary>Plays the sequence p_loops times (-1: for ever) in the given way.</summary>
        public SequenceParms Loops(int p_loops, LoopType p_loopType)
        {
            _loops = p_loops;
            _loopType = p_loopType;
            return this;
        }

        internal int LoopCount
        {
            get { return _loops; }
        }

        internal LoopType LoopTypeValue
        {
            get { return _loopType; }
        }
    }
}
