using Assets.Scripts.Events;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Shows in-match hints such as "not enough supply" and counts them for the match statistics.
	/// </summary>
	public interface IContextHelper
	{
		bool IsNull { get; }

		int TotalMessagesCount { get; }

		void SetHero(string heroName);

		void ShowContextHelp(ContextHelpType type, ContextHelpMessageType messageType, CustomObject additionalData);
	}
}
