/*
 * Fills the module's UI widgets from a HeroSkill in one pass of UpdateModuleInfo, which is the
 * only place the view changes, and keeps the skill so callers can read which one is shown. The
 * cost badges are chosen by value: supply shows when Mana is above zero, energy when Energy is
 * above zero, and the trigger badge only when both are exactly zero.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// Canvas (UI) view of a module (HeroSkill): name, description, cost, faction colour, art, the
	/// passive or active frame with its fade overlay, and an optional copies badge.
	/// </summary>
	public class CanvasModuleInfo : MonoBehaviour
	{
		public Text NameText;
		public Text DescriptionText;
		public GameObject PassiveNode;
		public GameObject ActiveNode;
		public Image PassiveFade;
		public Image ActiveFade;
		public Image PassiveFrame;
		public Image ActiveFrame;
		public GameObject SupplyNode;
		public Text SupplyCountText;
		public GameObject EnergyNode;
		public Text EnergyCountText;
		public GameObject TriggerNode;
		public Image Icon;
		public GameObject CountNode;
		public Text CardsCounText;

		private HeroSkill _heroSkill;

		public HeroSkill HeroSkill
		{
			get { return _heroSkill; }
		}

		public void UpdateModuleInfo(HeroSkill heroSkill)
		{
			// The skill is stored before the null check, so passing null clears HeroSkill but
			// leaves every widget showing the previous skill.
			_heroSkill = heroSkill;
			if (heroSkill == null)
			{
				return;
			}
			NameText.text = heroSkill.Name;
			DescriptionText.text = heroSkill.Description;
			PassiveNode.SetActive(heroSkill.IsPassive);
			ActiveNode.SetActive(!heroSkill.IsPassive);
			// Both fades are switched off on every update, so a reused view always starts unfaded.
			PassiveFade.enabled = false;
			ActiveFade.enabled = false;
			// Example: Mana 2 and Energy 0 show the supply badge with "2" and hide the energy and
			// trigger badges; a negative Mana with Energy at zero hides all three.
			SupplyNode.SetActive(heroSkill.Mana > 0);
			SupplyCountText.text = heroSkill.Mana > 0 ? heroSkill.Mana.ToString() : string.Empty;
			EnergyNode.SetActive(heroSkill.Energy > 0);
			EnergyCountText.text = heroSkill.Energy > 0 ? heroSkill.Energy.ToString() : string.Empty;
			TriggerNode.SetActive(heroSkill.Mana == 0 && heroSkill.Energy == 0);
			Icon.sprite = SimpleSingleton<ImageCache>.Instance.CreateSprite(heroSkill.StringId);
			// Only the frame that is shown gets tinted; with no faction, both frames keep whatever
			// colour they had before.
			if (!string.IsNullOrEmpty(heroSkill.Faction))
			{
				Image frame = heroSkill.IsPassive ? PassiveFrame : ActiveFrame;
				frame.color = SimpleSingleton<FactionColors>.Instance.GetFactionColor(heroSkill.Faction);
			}
		}
	}
}
