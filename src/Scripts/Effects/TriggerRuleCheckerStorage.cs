using System.Collections.Generic;

namespace Assets.Scripts.Effects
{
	/// <summary>
	/// One rule checker per trigger type, created on first request and shared by every rule of
	/// that type.
	/// </summary>
	public static class TriggerRuleCheckerStorage
	{
		private static readonly Dictionary<string, TriggerRuleChecker> _checkers = new Dictionary<string, TriggerRuleChecker>();

		public static TriggerRuleChecker GetRuleChecker(string triggerId)
		{
			var key = triggerId ?? string.Empty;
			TriggerRuleChecker checker;
			if (!_checkers.TryGetValue(key, out checker))
			{
				checker = new TriggerRuleChecker();
				_checkers[key] = checker;
			}
			return checker;
		}
	}
}
