/*
 * Shows a deck's hero faction image and hero icon, and shifts the icon vertically by faction. Null
 * decks or heroes leave the images unchanged.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Raid
{
	public class RaidDeckInfoVisualizer : MonoBehaviour
	{
		[SerializeField]
		private Image _heroImage;

		[SerializeField]
		private Image _heroSkillImage;
		
		public void UpdateDeck(Deck deck)
		{
			if (deck != null && deck.Hero != null)
			{
				// The callback is empty. The returned sprite is assigned directly.
				_heroImage.sprite = SimpleSingleton<ImageCache>.Instance.TextureForKey(deck.Hero.Faction,
					delegate {}, ImageCache.TextureType.Faction);
				_heroSkillImage.sprite = UnitySingleton<HeroIconsStorage>.Instance.GetHeroIcon(deck.Hero.Faction);

				// Exact, case-sensitive names: Annunaki moves up 2, Consortium and Terran move
				// down 2, and any other faction is centered.
				switch (deck.Hero.Faction)
				{
					case "Annunaki":
						_heroSkillImage.transform.localPosition = new Vector3(0, 2, 0);
						break;
					case "Consortium":
					case "Terran":
						_heroSkillImage.transform.localPosition = new Vector3(0, -2, 0);
						break;
					default:
						_heroSkillImage.transform.localPosition = Vector3.zero;
						break;
				}
			}
		}
	}
}
