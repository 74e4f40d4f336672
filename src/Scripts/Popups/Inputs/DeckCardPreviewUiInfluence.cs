using Assets.Dependencies;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.Stacking;
using UnityEngine;

namespace Assets.Scripts.Popups.Inputs
{
    /// <summary>
    /// Input of the card preview popup: the preview card binds its touches through ActionBinder, whose
    /// UI element is put on top by hand and not pushed, so the popup's own element stays on top of the
    /// stack and a press still closes the popup. Camera is the popup camera that shows the preview.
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
                    _uiElement = new StackableUiElement { IsOnTop = true };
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
