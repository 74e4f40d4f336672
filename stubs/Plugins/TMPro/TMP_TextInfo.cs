// Stand-in for the TextMesh Pro plug-in (TMPro): the laid-out text data (characters, links, vertex colours) and the vertex update flags.
using UnityEngine;

namespace TMPro
{
    /// <summary>What laying out a text produced: one entry per character, per link and per material mesh.</summary>
    public class TMP_TextInfo
    {
        internal TMP_TextInfo(TMP_CharacterInfo[] characterInfo, TMP_LinkInfo[] linkInfo, TMP_MeshInfo[] meshInfo)
        {
            this.characterInfo = characterInfo;
            this.linkInfo = linkInfo;
            this.meshInfo = meshInfo;
        }

        /// <summary>The displayed characters, rich-text tags left out, in order.</summary>
        public TMP_CharacterInfo[] characterInfo;

        /// <summary>The &lt;link&gt; spans, in order.</summary>
        public TMP_LinkInfo[] linkInfo;

        /// <summary>The vertex data of each material (one: the text's font).</summary>
        public TMP_MeshInfo[] meshInfo;
    }

    /// <summary>One displayed character.</summary>
    public struct TMP_CharacterInfo
    {
        public char character;

        /// <summary>True when the character has a quad (not white space).</summary>
        public bool isVisible;

        /// <summary>The first of its four vertices in its mesh's vertex arrays.</summary>
        public int vertexIndex;

        /// <summary>The index in TMP_TextInfo.meshInfo of the mesh holding its quad.</summary>
        public int materialReferenceIndex;
    }

    /// <summary>One &lt;link="id"&gt;...&lt;/link&gt; span.</summary>
    public struct TMP_LinkInfo
    {
        /// <summary>The id written in the link tag.</summary>
        public char[] linkID;

        /// <summary>The index in TMP_TextInfo.characterInfo of the link's first character.</summary>
        public int linkTextfirstCharacterIndex;

        /// <summary>The number of characters inside the link.</summary>
        public int linkTextLength;
    }

    /// <summary>The vertex data of one material: four colours per visible character.</summary>
    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }

    /// <summary>Which vertex data UpdateVertexData hands to the mesh.</summary>
    public enum TMP_VertexDataUpdateFlags
    {
        None = 0,
        All = 255
    }
}
