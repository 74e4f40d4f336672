/*
 * One entry in the tutorial list. Init fills the name, description, frame colour and card image
 * from a VideoTutorialItem, and binds the button so a press opens the video tutorial popup for
 * that item. The background scale depends on the image's shape and on whether the matching card is
 * a spell.
 */
using System;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    public class WikiButtonItem : MonoBehaviour
    {
        private static Color _orange = new Color(1f, 0.6836f, 0.0078f);
        private static Color _blue = new Color(0.0078f, 0.586f, 1f);
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Text _description;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _frame;
        [SerializeField]
        private Image _backgroundImage;

        private string _videoPath;
        private VideoTutorialItem _item;
        /// <summary>
        /// Vector3.zero marks the scale as not yet captured. InitialImageScale reads the image's
        /// scale on first use and reuses it after that.
        /// </summary>
        private Vector3 _initialImageScale = Vector3.zero;

        public Vector3 InitialImageScale
        {
            get
            {
                if (_initialImageScale == Vector3.zero)
                {
                    _initialImageScale = _backgroundImage.rectTransform.localScale;
                }

                return _initialImageScale;
            }
        }

        public void Init(UserActionsBinder actionBinder, VideoTutorialItem description)
        {
            actionBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_button), ShowVideoPopup);
            _item = description;
            _name.text = description.Name;
            _description.text = description.Description;
            // Items with a non-empty Tag get the blue frame, and all others get orange.
            _frame.color = !string.IsNullOrEmpty(description.Tag) ? _blue : _orange;
            var image = SimpleSingleton<ImageCache>.Instance.CreateSpriteWithDefault(description.CardName, ImageCache.TextureType.Card);

            // An image whose width and height differ by less than one unit counts as square. A
            // square image of a non-spell card gets its x scale widened by 1.3913. A square image
            // of a spell or of an unfound card keeps its current scale. Any non-square image goes
            // back to the initial scale.
            if (Math.Abs(image.rect.width - image.rect.height) < 1)
            {
                var card = CardUtils.FindCardById(description.CardName);
                if (card != null && !card.IsSpell)
                {
                    _backgroundImage.rectTransform.localScale = new Vector3(1.3913f * InitialImageScale.x, InitialImageScale.y, InitialImageScale.z);
                }
            }
            else
            {
                _backgroundImage.rectTransform.localScale = InitialImageScale;
            }

            _backgroundImage.sprite = image;
        }

        private void ShowVideoPopup()
        {
            SimpleSingleton<PopupController>.Instance.ShowVideoTutorialPopup(_item);
        }
    }
}
