/*
 * Joins the rules texts of a card's effects into one text block and places the panel on one side
 * of the card or the other. The first SetDescription call records the panel's layout position, and
 * every later swap mirrors from that stored point, so repeated calls never drift. Each new
 * description also makes the panel's buttons clickable again.
 */
using System.Text;
using Assets.Scripts.UI.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Cards.Glossary
{
    /// <summary>
    /// Panel beside the card preview that lists the rules of the card's effects. A swapped panel
    /// stands on the other side of the card.
    /// </summary>
    public class GlossaryManager : MonoBehaviour
    {
        public Text Description;
        public Button[] Buttons;

        private bool _ifSwapped;
        private Vector3 _basePosition;
        private bool _basePositionStored;

        public bool IfSwapped
        {
            get { return _ifSwapped; }
        }

        public void SetDescription(GameCardPreview preview, GlossaryItemDescription[] items, UserActionsBinder actionsBinder, bool swap)
        {
            StringBuilder text = new StringBuilder();
            foreach (GlossaryItemDescription item in items)
            {
                // The separator goes only between items: two items give "A\n\nB", one gives its
                // own text, and none gives an empty string.
                if (text.Length > 0)
                {
                    text.Append("\n\n");
                }
                text.Append(item.Description);
            }
            if (Description != null)
            {
                Description.text = text.ToString();
            }

            // Captured once, before any swap, so the base is the unswapped position; capturing it
            // after a swap would mirror back from the wrong side.
            if (!_basePositionStored)
            {
                _basePosition = transform.localPosition;
                _basePositionStored = true;
            }
            _ifSwapped = swap;
            // Mirroring negates x only: a base of (300, 10, 0) becomes (-300, 10, 0).
            transform.localPosition = swap ? new Vector3(-_basePosition.x, _basePosition.y, _basePosition.z) : _basePosition;
            // Undoes any earlier BlockButtons(true), so a freshly filled panel is always
            // interactive.
            BlockButtons(false);
        }

        public void BlockButtons(bool block)
        {
            foreach (Button button in Buttons)
            {
                if (button != null)
                {
                    button.interactable = !block;
                }
            }
        }
    }
}
