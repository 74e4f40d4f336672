/*
 * A Button subclass that opens a card preview popup on a long touch, but only while the pointer or
 * mouse is over this object. The long-touch event is global, so each instance listens from Awake
 * until OnDestroy. The entered flag is set by both the mouse callbacks and the UI pointer
 * callbacks, and it is used to ignore touches elsewhere.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.PopupControllers;
using Assets.Scripts.Game.Touches;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.BoosterOpener
{
    /// <summary>
    /// Вешается на объекты на сцене Button, по дефолту срабатывает на длительное нажатие на экран, либо просто
    /// при зажатии мыши показывается окно предпросмотра карточки.
    /// </summary>
    public class ShowPreviewWithLongTouch : Button
    {
        private float _timeSinceClick;
        private bool _clicked;
        private bool _entered;

        protected override void Awake()
        {
            base.Awake();
            TouchController.Instance.AddListener(ScTouchType.LongTouch, this.OnLongTouch);
        }

        private void OnLongTouch(TouchItem item)
        {
            // Every registered instance receives each long touch, and this gate keeps all but the
            // hovered one silent.
            if (!_entered)
                return;
            
            var gameCard = this.GetComponent<GameCard>();

            if (gameCard != null)
            {
                DeckCardPreviewPopupController.ShowPopup(gameCard.Card);
            }

            // This is checked independently of GameCard, so an object carrying both components
            // opens two popups.
            var moduleInfo = this.GetComponent<ModuleInfo>();

            if (moduleInfo != null)
            {
                DeckCardPreviewPopupController.ShowPopup(moduleInfo.HeroSkill);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Unsubscribing stops the shared controller from calling back into a destroyed
            // component.
            TouchController.Instance.RemoveListener(ScTouchType.LongTouch, this.OnLongTouch);
            _entered = false;            
        }

        public static void CreateButton(GameObject parent)
        {
            parent.AddComponent<ShowPreviewWithLongTouch>();
        }

        private void OnMouseEnter()
        {
            _entered = true;
        }

        private void OnMouseExit()
        {
            _entered = false;
        }

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            _entered = true;
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            _entered = false;
        }
    }
}
