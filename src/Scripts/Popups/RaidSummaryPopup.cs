/*
 * Fills the end-of-raid summary once, in Start, from the total reward of either the raidwin or the
 * raidloss response. RaidManager.RaidWin decides which of the two is read.
 */
namespace Assets.Scripts.Popups
{
    using Engine;
    using Game;
    using Raid;
    using Game.Friends;
    using UnityEngine;
    using UnityEngine.UI;

    public class RaidSummaryPopup : MonoBehaviour
    {
        public Text ScrapText;
        public Text FleetsText;
        public Text CardsText;
        public Text CreditsText;
        public Text BattlesWon;
        public Text BattlesLost;
        public Text LiberatedPlanets;

        public void Start()
        {
            RewardCollection totalReward = null;
            if (SimpleSingleton<RaidManager>.Instance.RaidWin)
            {
                var rw = (RaidWin)SimpleSingleton<GlobalManager>.Instance.Requests["raidwin"];
                totalReward = rw.TotalReward;
            }
            else
            {
                var rl = (RaidLoss)SimpleSingleton<GlobalManager>.Instance.Requests["raidloss"];
                totalReward = rl.TotalReward;
            }
            // With no total reward, every text keeps whatever it showed in the scene.
            if (totalReward != null)
            {
                FleetsText.text = totalReward.GetFleetsReward() + string.Empty;
                CreditsText.text = totalReward.GetCreditsReward() + string.Empty;
                ScrapText.text = totalReward.GetScrapReward() + string.Empty;
                CardsText.text = totalReward.GetCardsCount() + string.Empty;
                BattlesWon.text = totalReward.Victories + string.Empty;
                BattlesLost.text = totalReward.Defeats + string.Empty;
                LiberatedPlanets.text = totalReward.LiberatedPlanets + string.Empty;
            }
        }

        /// <summary>
        /// Removes the popup immediately rather than at the end of the frame.
        /// </summary>
        public void Close()
        {
			DestroyImmediate(gameObject);
        }
    }
}
