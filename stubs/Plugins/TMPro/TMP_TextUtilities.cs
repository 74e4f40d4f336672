// Stand-in for the TextMesh Pro plug-in (TMPro.TMP_TextUtilities): finding the link under a screen point.
using UnityEngine;

namespace TMPro
{
    public static class TMP_TextUtilities
    {
        /// <summary>
        /// The index in textInfo.linkInfo of the link under the screen position, or -1. Nothing is
        /// drawn, so no character has a place on the screen and no link is ever under the pointer.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            return -1;
        }
    }
}
