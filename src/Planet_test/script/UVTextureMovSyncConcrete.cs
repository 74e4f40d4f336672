/*
 * Each frame, copies the U/V offset of a referenced UVtextureMovSync into this renderer's
 * material, so several objects can scroll in step. It moves the texture named by TextureName when
 * the material has it, and "_MainTex" otherwise.
 */
using UnityEngine;

namespace Assets.Planet_test.script
{
    public class UVTextureMovSyncConcrete : MonoBehaviour {

        public string TextureName = string.Empty;

        public UVtextureMovSync MovSync;

        private Material _material;
        // Update is called once per frame

	    void Update () {

            if (_material == null)
            {
                _material = GetComponent<Renderer>().material;
            }

            if (_material.HasProperty(TextureName))
            {
                _material.SetTextureOffset(TextureName, new Vector2(MovSync.CurOffsetU, MovSync.CurOffsetV));
            }
            else
            {
                _material.SetTextureOffset("_MainTex", new Vector2(MovSync.CurOffsetU, MovSync.CurOffsetV));
            }
	    }
    }
}
