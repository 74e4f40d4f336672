using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.ModeSelection
{
	/// <summary>
	/// Play button of the deck selection. It can be pressed whenever a deck is selected (the play
	/// command itself explains what is wrong with an unfit deck); the glow shows only for a deck that
	/// is ready to play.
	/// </summary>
	public class UiPlayButton : MonoBehaviour
	{
		[SerializeField] private GameObject _readyGlow;

		private Button _button;

		public void UpdateState(Deck selectedDeck)
		{
			if (_button == null)
			{
				_button = GetComponent<Button>();
			}
			bool isReady = selectedDeck != null
			               && selectedDeck.Hero != null
			               && selectedDeck.IsDeckAvailable()
			               && SimpleSingleton<AvailableFactions>.Instance.IsUnlocked(selectedDeck.Hero.Faction);
			if (_button != null)
			{
				_button.interactable = selectedDeck != null;
			}
			if (_readyGlow != null && _readyGlow.activeSelf != isReady)
			{
				_readyGlow.SetActive(isReady);
			}
		}
	}
}
