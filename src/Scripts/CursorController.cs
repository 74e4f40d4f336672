/*
 * Switches the hardware or software cursor between a plain image and a hyperlink-hover image. The
 * constructor stores both textures with their hotspots, publishes itself as the static Instance
 * and applies the image at once. SetState changes the state and re-applies the matching texture
 * through Cursor.SetCursor.
 */
using UnityEngine;

namespace Assets.Scripts {
    public class CursorController
    {
        public enum CursorState { Simple, HyperlinkHovered };

        private Texture2D _simple;
        private Vector2 _simpleHotspot;
        private Texture2D _hyperlinkHovered;
        private Vector2 _hyperlinkHoveredHotspot;

        private CursorState _state;

        /// <summary>
        /// Holds whichever controller was constructed last; it stays null until a constructor runs.
        /// </summary>
        private static CursorController _instance;
        public static CursorController Instance {
            get { return _instance; }
        }

        public CursorController(Texture2D simple, Vector2 simpleHotspot, Texture2D hyperlinkHovered, Vector2 hyperlinkHoveredHotspot) {
            _instance = this;
            _simple = simple;
            _simpleHotspot = simpleHotspot;
            _hyperlinkHovered = hyperlinkHovered;
            _hyperlinkHoveredHotspot = hyperlinkHoveredHotspot;

            // _state still has its default value here, Simple, so the plain cursor is shown right
            // away.
            UpdateCursorImage();
        }

        public void SetState(CursorState state) {
            _state = state;
            UpdateCursorImage();
        }

        private void UpdateCursorImage() {
            Texture2D texture;
            Vector2 hotspot;

            switch (_state) {
                case CursorState.HyperlinkHovered:
                    texture = _hyperlinkHovered;
                    hotspot = _hyperlinkHoveredHotspot;
                    break;
                // Covers Simple and any other value, so unknown states fall back to the plain
                // cursor.
                default:
                    texture = _simple;
                    hotspot = _simpleHotspot;
                    break;
            }
            Cursor.SetCursor(texture, hotspot, CursorMode.Auto);
        }
    }
}
