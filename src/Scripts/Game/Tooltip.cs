/*
 * Two components that size a tk2d sliced sprite behind a TextMeshPro label and hide the sprite's
 * renderer while the text is empty. Tooltip pads the text bounds by 20 units on each axis.
 * TooltipAdvanced keeps a fixed width, mirrors itself left or right, and grows the height with the
 * text. Each SetDescription sets the text and then calls Update directly, so the new size applies
 * in the same frame; with ExecuteInEditMode, Update also runs in the editor.
 */
using System.Diagnostics.CodeAnalysis;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Game
{
#pragma warning disable 649
    [ExecuteInEditMode]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class Tooltip : MonoBehaviour
    {
        public TextMeshPro TextMesh;

        void Update ()
        {
            var sprite = GetComponent<tk2dSlicedSprite>();
            // For example, text bounds of 100 by 30 give a sprite of 120 by 50.
            sprite.dimensions = new Vector2(TextMesh.bounds.size.x + 20f, TextMesh.bounds.size.y + 20f);
            GetComponent<Renderer>().enabled = TextMesh.text.Length > 0;
        }

        public void SetDescription(string text)
        {
            TextMesh.text = text;
            Update();
        }
    }

    [ExecuteInEditMode]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class TooltipAdvanced : MonoBehaviour
    {
        public TextMeshPro TextMesh;

        public float MinSpriteX;
        public float MinSpriteY;
        public float OffsetY;
        public float OffsetX;
        public float OffsetXLeft;

        private bool _xSwap;

        void Update()
        {
            var sprite = GetComponent<tk2dSlicedSprite>();

             // Forces the sign of the local x: an x of 40 stays 40 normally and becomes -40 when
             // swapped, whatever sign it had before.
             transform.localPosition = new Vector3(
                (!_xSwap ? 1 : -1) * Mathf.Abs(transform.localPosition.x), 
                transform.localPosition.y, 
                transform.localPosition.z);
             TextMesh.transform.localPosition = new Vector3(
                !_xSwap ? OffsetX : OffsetXLeft, 
                -MinSpriteY + (OffsetY - (TextMesh.bounds.size.y - TextMesh.bounds.size.y) / 2f), 
                -5f);
           
            // With MinSpriteY 50 and text height 30, the height becomes 80. Empty text keeps it at
            // the minimum.
            sprite.dimensions = new Vector2(
                MinSpriteX,
                Mathf.Max(MinSpriteY, TextMesh.bounds.size.y + MinSpriteY)
                );
            GetComponent<Renderer>().enabled = TextMesh.text.Length > 0;
        }

        public void SetDescription(string text, bool xSwap)
        {
            _xSwap = xSwap;
            // A pivot of (0, 1) anchors the text at its top-left corner.
            var rect = TextMesh.GetComponent<RectTransform>();
            if(rect != null)
                rect.pivot = new Vector2(0f,1f);
            TextMesh.text = text;
            // Rebuilds the mesh now, so the bounds read by Update reflect the new text.
            TextMesh.ForceMeshUpdate();
            Update();
        }
    }
#pragma warning restore 649
}
