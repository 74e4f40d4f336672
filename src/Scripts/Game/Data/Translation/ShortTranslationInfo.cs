// ReSharper disable once CheckNamespace

namespace Assets.Scripts.Game.Data.Translation
{
	/// <summary>
	/// Key and message pair; both values are set once through the constructor and can only be read
	/// afterwards.
	/// </summary>
	public class ShortTranslationInfo
	{
		public ShortTranslationInfo(string key, string message)
		{
			Key = key;
			Message = message;
		}

		public string Key
		{
			get;
			private set;
		}

		public string Message
		{
			get;
			private set;
		}
	}
}
