using Assets.Scripts.Game.Data;
using UnityEngine;

namespace Assets.Scripts.Game.History
{
    /// <summary>
    /// One button of the move-history fan: it shows the icon of its move, and a click opens the history
    /// element with that move (on the release, as a press would close it again in the same frame).
    /// </summary>
    public class HistoryButton : MonoBehaviour
    {
        private LogAction _action;

        public HistoryVisualizer HistoryVisualizer { get; set; }

        public LogAction Action
        {
            get { return _action; }
            set
            {
                _action = value;
                SpriteRenderer icon = GetComponent<SpriteRenderer>();
                if (icon != null && value != null)
                {
                    icon.sprite = HistoryElement.GetSpriteByType(value.Type);
                }
            }
        }

        private void OnMouseUpAsButton()
        {
            if (HistoryVisualizer != null && HistoryVisualizer.HistoryElement != null)
            {
                HistoryVisualizer.HistoryElement.Init(_action);
            }
        }
    }
}
