/*
 * One row of a roll-down panel. It works with either a world-space TextMeshPro text or a uGUI
 * Text, and with either a SpriteRenderer or an Image; whichever fields are set get filled. SetInfo
 * writes the text and looks up the row's icon by tag in RolldownStorage. GetBounds reports the row
 * size, which SetInfo also uses to align the icon.
 */
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.PopupControllers
{
    public class RolldownPanelItemView : MonoBehaviour
    {
        public SpriteRenderer Sprite;
        public Image UiSprite;

        public TextMeshPro TextMeshProText;
        public Text UiText;

        public void SetInfo(string tag, string text)
        {
            if (TextMeshProText != null)
            {
                TextMeshProText.text = text;
                // Rebuilds the mesh now so that bounds, read by GetBounds, match the new text in
                // the same frame.
                TextMeshProText.ForceMeshUpdate();
            }

            if (UiText != null)
            {
                UiText.text = text;
            }

            var sprite = UnitySingleton<RolldownStorage>.Instance.GetSprite(tag);
            // When no sprite is found for the tag, the current icon is left as it is.
            if (sprite != null)
            {
                if (Sprite != null)
                {
                    Sprite.sprite = sprite;
                }

                if (UiSprite != null)
                {
                    UiSprite.sprite = sprite;
                }
            }

            if(UiSprite != null && UiText != null)
            {
                var tr = UiSprite.transform as RectTransform;
                if(tr != null)
                {
                    // Puts the icon's anchored y at half the row height minus half the icon
                    // height. Example: a row 80 tall and an icon 40 tall give y = 20.
                    tr.anchoredPosition = new Vector2(
                        tr.anchoredPosition.x,
                        GetBounds().y/2 - tr.sizeDelta.y/2);
                }
            }
        }

        public void Commit()
        {            
        }

        /// <summary>
        /// TextMeshPro takes priority. With uGUI text the height is the larger of the text's
        /// preferred height and the icon height, so the icon is never clipped. With neither text
        /// set, the size is zero.
        /// </summary>
        public Vector2 GetBounds()
        {
            if (TextMeshProText != null)
            {
                Vector3 xxx = TextMeshProText.bounds.size;
                return new Vector2(xxx.x, TextMeshProText.bounds.size.y);
            }
            if (UiText != null)
            {
                if(UiSprite != null)
                {
                    return new Vector2(UiText.rectTransform.sizeDelta.x, Mathf.Max(UiSprite.rectTransform.sizeDelta.y, UiText.preferredHeight));
                }
                return new Vector2(UiText.rectTransform.sizeDelta.x, UiText.preferredHeight);

            }
            return new Vector2(0, 0);
        }
    }
}
