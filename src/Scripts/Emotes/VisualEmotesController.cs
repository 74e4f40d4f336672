using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Emotes
{
	/// <summary>
	/// A commander's emotes on the board: the speech bubble and the menu of phrases the player
	/// can pick from. A click on the player's commander opens the menu; a picked phrase is sent to
	/// the opponent and said in the bubble.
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
			if (Choices == null)
			{
				return;
			}
			foreach (Transform old in Choices.transform)
			{
				Destroy(old.gameObject);
			}
			foreach (var emote in _emotes)
			{
				var picked = emote;
				var item = new GameObject(emote.Id);
				item.transform.SetParent(Choices.transform, false);
				item.AddComponent<Text>().text = emote.ShortMessage;
				item.AddComponent<Button>().onClick.AddListener(() => Send(picked));
			}
		}

		/// <summary>
		/// Opens or closes the phrase menu; only the player's own commander has one, and only while
		/// emotes can be sent.
		/// </summary>
		public void OnMouseDown()
		{
			if (Choices == null || !InteractionEnabled || !NoSingleton<GameManager>.HasInstance()
				|| this != NoSingleton<GameManager>.Instance.PlayerEmoteController)
			{
				return;
			}
			Choices.SetActive(!Choices.activeSelf && _emotes.Count > 0);
		}

		private void Send(Emote emote)
		{
			Choices.SetActive(false);
			NoSingleton<GameManager>.Instance.ConnectionHandler.SendEmote(emote.Id);
			ShowEmote(emote);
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
