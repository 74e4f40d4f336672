using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Emotes
{
	/// <summary>
	/// A commander's emotes on the board: the speech bubble and the menu of phrases the player
	/// can pick from.
	/// </summary>
	public class VisualEmotesController : MonoBehaviour
	{
		public VisualEmote Bubble;
		public GameObject Choices;

		private readonly List<Emote> _emotes = new List<Emote>();
		private string _faction;

		/// <summary>
		/// Off for spectators and replays: no emotes are shown or picked.
		/// </summary>
		public bool InteractionEnabled { get; set; }

		/// <summary>
		/// True while the emote menu is open.
		/// </summary>
		public bool ChoicesActive
		{
			get { return Choices != null && Choices.activeSelf; }
		}

		public void Init(IEnumerable<Emote> emotes, string faction)
		{
			_faction = faction;
			_emotes.Clear();
			if (emotes != null)
			{
				_emotes.AddRange(emotes);
			}
		}

		public void ShowEmote(Emote emote)
		{
			if (emote == null || Bubble == null)
			{
				return;
			}
			Bubble.Show(emote);
		}
	}
}
