/*
 * One leaderboard row, showing a player's nickname, rank name with its number, rank icon and
 * place. TopListPopup reads its SizeX and SizeY to lay out the rows.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    public class TopListItem : MonoBehaviour
    {
        public Image RankImage;
        public Text RankText;
        public Text PlayerName;

        public Text Place;

        public float SizeX = 600;
        public float SizeY = 120;
     
        public void UpdateInfo(int rank, int place, string nickName)
        {
            PlayerName.text = nickName;
            // Rank -1 shows only the rank name. For example, rank 5 shows the name followed by "
            // (5)".
            RankText.text = RanksStorage.Instance.GetRankName(rank) + (rank == -1 ? string.Empty : " (" + rank + ")");

            if(RankImage != null)
            {
                RankImage.sprite = RanksStorage.Instance.GetSprite(rank + string.Empty);
                // A rank with no sprite keeps the image enabled but makes it fully transparent.
                if (RankImage.sprite == null)
                {
                    RankImage.color = new Color(0, 0, 0, 0);
                }
                else
                {
                    RankImage.color = new Color(1, 1, 1, 1);
                }
            }

            Place.text = place + string.Empty;
        }
    }
}
