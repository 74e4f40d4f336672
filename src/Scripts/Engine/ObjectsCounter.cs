/// <summary>
/// Simple integer counter
/// </summary>

namespace Assets.Scripts.Engine
{
    public class ObjectsCounter
    {
        private int _counter;

        public ObjectsCounter()
        {
            _counter = 0;
        }

        public void Incr()
        {
            _counter++;
        }

        public void Decr()
        {
            _counter--;
        }

        /// <summary>
        /// Valid while the count is zero or more, meaning Decr has not run more often than Incr.
        /// </summary>
        public bool IsValidState()
        {
            return _counter >= 0;
        }

        /// <summary>
        /// True for any nonzero count, negative counts included.
        /// </summary>
        public bool IsAny()
        {
            return _counter != 0;
        }

        public int Count()
        {
            return _counter;
        }
    }
}
