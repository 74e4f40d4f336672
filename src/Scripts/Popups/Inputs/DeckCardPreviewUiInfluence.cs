using Assets.Dependencies;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.Stacking;
using UnityEngine;

namespace Assets.Scripts.Popups.Inputs
{
    /// <summary>
    /// Input of the card preview popup: while the popup exists its own UI element is on top of the
    /// stack, and the preview card binds its touches through ActionBinder. Camera is the popup
    /// camera that shows the preview.
    /// </summary>
    public class DeckCardPreviewUiInfluence : MonoBehaviour
    {
        private IStackableUiElement _uiElement;
        private UserActionsBinder _actionBinder;

        public Camera Camera { get; set; }

        public UserActionsBinder ActionBinder
        {
            get
            {
                if (_actionBinder == null)
                {
                    _uiElement = new AutoPushableStackableUiElement();
                    _actionBinder = new UserActionsBinder(_uiElement, GlobalRoot.Instance.ButtonCommandsStorage);
                }
                return _actionBinder;
            }
        }

        private void OnDestroy()
        {
            if (_actionBinder != null)
            {
                _actionBinder.Dispose();
                _actionBinder = null;
            }

            if (_uiElement != null)
            {
                _uiElement.Dispose();
                _uiElement = null;
            }
        }
    }
}
