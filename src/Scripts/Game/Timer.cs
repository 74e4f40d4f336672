using System.Collections.Generic;
using System.Diagnostics;
using Assets.Scripts.Log;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Nested profiling sections: Stop ends the section most recently started and logs its time.
	/// </summary>
	public static class Timer
	{
		private static readonly Stack<KeyValuePair<string, Stopwatch>> _sections = new Stack<KeyValuePair<string, Stopwatch>>();

		public static void Start(string name)
		{
			_sections.Push(new KeyValuePair<string, Stopwatch>(name, Stopwatch.StartNew()));
		}

		public static void Stop()
		{
			if (_sections.Count == 0)
			{
				return;
			}
			var section = _sections.Pop();
			section.Value.Stop();
			ScLogger.P(section.Key + ": " + section.Value.Elapsed.TotalMilliseconds.ToString("0.###") + " ms", ScLogger.ModuleType.Game);
		}
	}
}
