using System;
using System.Diagnostics;
using Assets.Scripts.Log;

namespace Assets.Scripts.Profiling
{
    /// <summary>
    /// Measures the time between its creation and its disposal and logs it under the given name.
    /// </summary>
    public class SWatch : IDisposable
    {
        private readonly string _name;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public SWatch(string name)
        {
            _name = name;
        }

        public void Dispose()
        {
            _stopwatch.Stop();
            ScLogger.D(_name + " " + _stopwatch.ElapsedMilliseconds + " ms");
        }
    }
}
