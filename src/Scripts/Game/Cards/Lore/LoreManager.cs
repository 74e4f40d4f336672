using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Cards.Lore
{
    /// <summary>
    /// Panel beside the card preview that shows the card's lore.
    /// </summary>
    public class LoreManager : MonoBehaviour
    {
        public Text Title;
        public Text Description;

        public void SetDescription(LoreItemDescription lore)
        {
            if (Title != null)
            {
                Title.text = lore.Name;
            }
            if (Description != null)
            {
                Description.text = lore.Description;
            }
        }
    }
}
