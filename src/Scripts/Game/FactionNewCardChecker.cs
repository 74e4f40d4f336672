/*
 * Badge for a faction's count from AvailableCards. Each frame it reads the count for the name
 * given to Init and shows the counter only when that count is above zero.
 */
using Assets.Scripts.Game.Data;
using Assets.Scripts.Engine;
using UnityEngine.UI;
using UnityEngine;


namespace Assets.Scripts.Game
{
	public class FactionNewCardChecker : MonoBehaviour
	{
		public Text Counter;
		public GameObject CounterNode;
		
		private string _factionName;

		public void Init(string factionName)
		{
			_factionName = factionName;
		}
		
		private void Update()
		{
			// The count is polled every frame. Init must run before the first Update to set the
			// faction name.
			int counter = AvailableCards.Instance.GetFactionCount(_factionName);

			if (counter > 0)
			{
				CounterNode.SetActive(true);
				Counter.text = string.Empty + counter;
			}
			else
			{
				CounterNode.SetActive(false);
			}
		}
	}
}
