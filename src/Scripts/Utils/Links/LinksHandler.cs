/*
 * Makes links in a TextMeshPro text clickable. SetText styles each link tag. Every LateUpdate
 * finds the link under the mouse, colors its glyphs for the normal, hover and pressed states, sets
 * the cursor state, and opens the link ID as a web page on a release that follows a press over a
 * link. _prevLinkIndex carries the hovered link between frames so that link's color can be
 * restored.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Input = UnityEngine.Input;

namespace Assets.Scripts.Utils.Links
{
    public class LinksHandler : MonoBehaviour
    {
        [SerializeField]
        private Canvas _canvas;

        private TextMeshProUGUI _textComponent;
        private Camera _camera;
        private bool _mouseWasDown;

        [Header("Colors")]
        [SerializeField]
        private Color32 _normalColor = new Color32(255, 221, 255, 255);
        [SerializeField]
        private string _normalColorHexString = "#ffddffff";
        [SerializeField]
        private Color32 _highlightedColor = new Color32(221, 255, 255, 255);
        [SerializeField]
        private Color32 _clickedColor = new Color32(255, 150, 255, 255);

        /// <summary>
        /// The value -1 means no link was hovered in the previous frame.
        /// </summary>
        private int _prevLinkIndex = -1;

        private void Awake()
        {
            _textComponent = GetComponent<TextMeshProUGUI>();
            _camera = _canvas.worldCamera;
        }

        public void SetText(string text)
        {
            // Each opening link tag gets italic, underline and the normal color in front of it.
            // Each closing tag then closes them in reverse order, so the tags nest correctly.
            string result = Regex.Replace(text, "<link=", $"<i><u><{_normalColorHexString}><link=");
            result = Regex.Replace(result, "</link>", $"</link></color></u></i>");
            _textComponent.text = result;
        }

        private void LateUpdate()
        {
            int hoveredLinkIndex = TMP_TextUtilities.FindIntersectingLink(_textComponent, Input.mousePosition, _camera);
            if (hoveredLinkIndex != -1)
            {
                TMP_LinkInfo linkInfo = _textComponent.textInfo.linkInfo[hoveredLinkIndex];
                // Colors are swapped only when the hovered link differs from last frame's, so the
                // pressed color is not overwritten on every frame.
                if (_prevLinkIndex != hoveredLinkIndex)
                {
                    UpdateLinkColor(linkInfo, _highlightedColor);
                    if (_prevLinkIndex != -1)
                    {
                        UpdateLinkColor(_textComponent.textInfo.linkInfo[_prevLinkIndex], _normalColor);
                    }
                }
                if (Input.GetMouseButtonDown(0))
                {
                    UpdateLinkColor(linkInfo, _clickedColor);
                    _mouseWasDown = true;
                }
                else if (Input.GetMouseButtonUp(0) && _mouseWasDown)
                {
                    UpdateLinkColor(linkInfo, _highlightedColor);
                    Scripts.ClientServerInteraction.WebViewController
                        .ShowWebPage(new string(linkInfo.linkID), null, null);
                    _mouseWasDown = false;
                }

                _prevLinkIndex = hoveredLinkIndex;
                CursorController.Instance.SetState(CursorController.CursorState.HyperlinkHovered);
            }
            else
            {
                _mouseWasDown = false;
                if (_prevLinkIndex != -1)
                {
                    TMP_LinkInfo linkInfo = _textComponent.textInfo.linkInfo[_prevLinkIndex];
                    UpdateLinkColor(linkInfo, _normalColor);
                    _prevLinkIndex = -1;

                    CursorController.Instance.SetState(CursorController.CursorState.Simple);
                }
            }
        }

        private void UpdateLinkColor(TMP_LinkInfo linkInfo, Color32 color)
        {
            // The material is taken from the link's first character. Each visible character is a
            // quad with four vertices, all set to the given color. Invisible characters have no
            // quad and are skipped.
            int materialIndex = _textComponent.textInfo.characterInfo[linkInfo.linkTextfirstCharacterIndex].materialReferenceIndex;
            Color32[] vertexColors = _textComponent.textInfo.meshInfo[materialIndex].colors32;

            for (int i = 0; i < linkInfo.linkTextLength; i++)
            {
                TMP_CharacterInfo cinfo = _textComponent.textInfo.characterInfo[linkInfo.linkTextfirstCharacterIndex + i];
                if(!cinfo.isVisible) continue;
                int index = cinfo.vertexIndex;

                vertexColors[index + 0] = color;
                vertexColors[index + 1] = color;
                vertexColors[index + 2] = color;
                vertexColors[index + 3] = color;
            }
            
            // Pushes the edited vertex colors to the mesh; without this call the change would not
            // show.
            _textComponent.UpdateVertexData(TMP_VertexDataUpdateFlags.All);
        }
    }
}
