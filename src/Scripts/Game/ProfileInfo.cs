/*
 * Shows the player's name, rank and rating. Start puts in placeholder text, and Update reads the
 * "userstate" request every frame. Once the name is non-empty, Update replaces the placeholders
 * with the current values.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Popups;
using Assets.Scripts.Game.PopupControllers;

namespace Assets.Scripts.Game
{
    public class ProfileInfo : MonoBehaviour
    {
        public Text Name;
        public Text Rank;
        public Text Rating;
        public GameObject VisibleNodeGameObject;

        private void Start()
        {
            Name.text = "Unknown";
            Rank.text = "Rank 25";
            Rating.text = "Rating 0";
        }

        private void Update()
        {

            UserState userData = (UserState)GlobalManager.Instance.Requests["userstate"];

            // An empty name keeps the placeholders, so nothing is overwritten before the user
            // state has data.
            if (userData.Name != string.Empty)
            {
                Name.text = string.Empty + userData.Name;
                Rank.text = "Rank " + userData.Rank;

                // Stars are shown only when StarsMax is not 0. Example: rank 12 with 2 of 5 stars
                // shows "Rank 12 (2/5)".
                if (userData.StarsMax != 0)
                {
                    Rank.text += " (" + userData.Stars + "/" + userData.StarsMax + ")";
                }
                
                Rating.text = "Rating: " + userData.Elo;
            }
        }
    }
}
