/*
 * Fills six labels with how many unit cards of each group the deck manager's current deck holds.
 * It does this each time the component is enabled, and the counts are not refreshed while it stays
 * active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.DeckBuilder
{
	public class DeckCardGroupTips : MonoBehaviour
	{
		public Text GeneralCount;

		public Text MassiveCount;

		public Text MercCount;

		public Text SupCount;

		public Text AbbCount;

		public Text CybCount;

		private void OnEnable()
		{
			this.GeneralCount.text = this.GetGroupCount("General");
			this.MassiveCount.text = this.GetGroupCount("Massive");
			this.SupCount.text = this.GetGroupCount("Support");
			this.CybCount.text = this.GetGroupCount("Cyborg");
			this.AbbCount.text = this.GetGroupCount("Aberration");
			this.MercCount.text = this.GetGroupCount("Mercenary");
		}

		private string GetGroupCount(string groupName)
		{
			Data.Deck currentDeck = Assets.Scripts.UI.SceneContollers.DeckBuilder.DeckManager.Instance.CurrentDeck;
			// Adds up Count over matching entries rather than counting entries, so a group with no
			// unit entries gives "0".
			return (from p in currentDeck.CardsList
				where (p.GroupId == groupName) && (p.CardType == "unit")
				select p).Sum(p => p.Count).ToString();
		}

		private void Update()
		{
		}
	}
}
