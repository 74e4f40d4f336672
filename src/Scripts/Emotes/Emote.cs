using Assets.Scripts.Engine;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Emotes
{
	/// <summary>
	/// A phrase a commander can say: a short form for the emote menu and the full text shown in
	/// the speech bubble.
	/// </summary>
	public class Emote
	{
		public Emote(string id, string shortMessage, string fullMessage)
		{
			Id = id;
			ShortMessage = shortMessage;
			FullMessage = fullMessage;
		}

		public string Id { get; private set; }

		public string ShortMessage { get; private set; }

		public string FullMessage { get; private set; }

		/// <summary>
		/// An emote for a localized text, e.g. a context hint; both forms are the text.
		/// </summary>
		public static Emote CreateTextEmote(string messageId)
		{
			var text = SimpleSingleton<Strings>.Instance.GetString(messageId);
			return new Emote(messageId, text, text);
		}
	}
}
