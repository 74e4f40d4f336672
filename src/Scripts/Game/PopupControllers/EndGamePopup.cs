/*
 * Fills the end-of-match summary in Awake from the "result" request: the victory or defeat title,
 * then the rank change, the star difference, hero experience and the credits reward. Each of these
 * lines is added only when it applies. If nothing applies, "No changes" is shown. A smaller Rank
 * number counts as a promotion.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Popups;
using Assets.Scripts.Engine.Scenes;

namespace Assets.Scripts.Game.PopupControllers
{
    public class EndGamePopup : MonoBehaviour
    {
        public Text VictoryText;
        public Text InfoText;
        private Result _result;

        public void Awake()
        {
            _result = (Result)GlobalManager.Instance.Requests["result"];

            if (_result.Res == "winner")
                VictoryText.text = "Victory!";
	        else 
                VictoryText.text = "Defeat!";
	
	        // Starts with a newline, so the emptiness check at the end has to strip newlines
	        // first.
	        string info = "\n";

           if (_result.OldRank != null && _result.NewRank != null)
            {
                int diff = 0;
                // On promotion the stars left to fill in the old rank are added to the stars held
                // in the new one. Example: old rank 10 with 2 of 3 stars and new rank 9 with 1
                // star gives 1 + (3 - 2) = 2.
                if (_result.OldRank.Rank > _result.NewRank.Rank)
                {
                    diff = _result.NewRank.Stars + (_result.OldRank.StarsMax - _result.OldRank.Stars);
                }
                else if (_result.OldRank.Rank < _result.NewRank.Rank)
                {
                    // On demotion the result is mirrored and made negative. Example: old rank 9
                    // with 1 star and new rank 10 with 2 of 3 stars gives -(1 + (3 - 2)) = -2.
                    diff = -(_result.OldRank.Stars + (_result.NewRank.StarsMax - _result.NewRank.Stars));
                }
                else
                {
                    diff = _result.NewRank.Stars - _result.OldRank.Stars;
                }

                if (_result.OldRank.Rank > _result.NewRank.Rank)
                {
                    info += "Rank promoted to " + _result.NewRank.Rank + "\n";
                }
                else if (_result.OldRank.Rank < _result.NewRank.Rank)
                {
                    info += "Rank devoted to " + _result.NewRank.Rank + "\n";
                }

                if (diff > 0)
                {
                    info += diff + " Stars gained\n";
                }
                else if (diff < 0)
                {
                    info += (-diff) + " Stars lost\n";
                }
            }

	        Board board = NoSingleton<GameManager>.Instance.BoardState;
            string heroName = board.Heroes[NoSingleton<GameManager>.Instance.PlayerIndex].Hero.Name;

            if (_result.Level > _result.OldLevel)
            {
                // Level is fractional, and the gain shown is the difference times 100, truncated.
                // Example: going from 2.5 to 3.25 shows 75 exp.
                info += heroName + " gained " + ((int)((_result.Level - _result.OldLevel) * 100)) + " exp\n";
                // Comparing the truncated levels finds whether a whole level boundary was crossed.
                // In the example above, 3 > 2, so "promoted to 3" is added.
                if ((int)_result.Level > (int)_result.OldLevel)
                {
                    info += heroName + " promoted to " + (int)_result.Level + "\n";
                }
            }

	        if (_result.GetCreditsReward() > 0)
            {
                info += "You have got " + _result.GetCreditsReward() + " credits\n";
            }

       
            // Only newlines means none of the branches above added text.
            if (string.IsNullOrEmpty(info.Replace("\n", string.Empty)))
            {
                info = "No changes";
            }
	
	        InfoText.text = info;
        }
    }
}
