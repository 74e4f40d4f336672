/*
 * Opens a card preview popup when the right mouse button goes down over this object. Init
 * registers OnRightClick with a shared input binder, and OnDestroy unregisters it. OnRightClick
 * ignores the mouse position, so the _entered flag, kept by Unity's OnMouseEnter and OnMouseExit
 * and therefore needing a collider, limits the response to the object under the cursor. A GameCard
 * on the object shows its card, and a ModuleInfo shows its HeroSkill, so an object carrying both
 * requests two popups.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.InputHandlers;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.PopupControllers;
using Assets.Scripts.UI.Core;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class GameCardRightClick : MonoBehaviour
    {
        private IUserActionsBinder _userActionsBinder;
        private bool _entered;

        public void Init(IUserActionsBinder actionsBinder)
        {
            _userActionsBinder = actionsBinder;
            if (_userActionsBinder != null)
            {
                _userActionsBinder.AddMouseListener(MouseButtonTypes.Right, ActionTypes.Down, OnRightClick);
            }
        }

        void OnDestroy()
        {
            if (_userActionsBinder != null)
            {
                _userActionsBinder.RemoveMouseListener(MouseButtonTypes.Right, ActionTypes.Down, OnRightClick);
            }
            _entered = false;
        }

        public void OnRightClick(Vector2 mousePos)
        {
            if (!_entered)
            {
                return;
            }
            // Checks only this object's own active flag, not whether its parents are active.
            if(!gameObject.activeSelf)
            {
                return;
            }
            GameCard card = GetComponent<GameCard>();
            if (card != null)
            {
                DeckCardPreviewPopupController.ShowPopup(card.Card);
            }
            ModuleInfo module = GetComponent<ModuleInfo>();
            if (module != null)
            {
                DeckCardPreviewPopupController.ShowPopup(module.HeroSkill);
            }
        }

        private void OnMouseEnter()
        {
            _entered = true;
        }

        private void OnMouseExit()
        {
            _entered = false;
        }
    }
}
