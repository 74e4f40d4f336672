// Stand-in for the TextMesh Pro plug-in (TMPro.TMP_Text): the text component base holding text and colour and laying out the characters and links.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TMPro
{
    /// <summary>
    /// Holds the text and colour; its text info (characters, links) is parsed from the rich text.
    /// Nothing is drawn: sizes come from a plain layout in which every character is half the font
    /// size wide and every line 1.2 font sizes high, lines broken only at line breaks.
    /// </summary>
    public abstract class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        private const float DefaultFontSize = 36f;
        private const float GlyphWidthRatio = 0.5f;
        private const float LineHeightRatio = 1.2f;

        private static readonly HashSet<string> _tagNames = new HashSet<string>
        {
            "b", "i", "u", "s", "color", "size", "link", "font", "sprite", "sub", "sup", "mark", "align",
            "alpha", "br", "nobr", "lowercase", "uppercase", "smallcaps", "allcaps", "style", "cspace",
            "mspace", "voffset", "width", "indent", "line-height", "line-indent", "pos", "margin", "rotate",
            "gradient", "material", "noparse", "page", "space", "strikethrough", "underline"
        };

        private string _text = string.Empty;
        private Color _color = Color.white;
        private TMP_TextInfo _textInfo;
        private bool _dirty = true;
        private int _lineCount;
        private int _longestLine;

        /// <summary>The text, rich-text tags included.</summary>
        public string text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    _dirty = true;
                }
            }
        }

        /// <summary>The vertex colour of the whole text.</summary>
        public override Color color
        {
            get { return _color; }
            set
            {
                if (_color != value)
                {
                    _color = value;
                    _dirty = true;
                }
            }
        }

        /// <summary>The characters, links and vertex colours of the current text.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                Regenerate(false);
                return _textInfo;
            }
        }

        /// <summary>The width the text needs: its longest line.</summary>
        public float preferredWidth
        {
            get
            {
                Regenerate(false);
                return _longestLine * DefaultFontSize * GlyphWidthRatio;
            }
        }

        /// <summary>The height the text needs: its lines.</summary>
        public float preferredHeight
        {
            get
            {
                Regenerate(false);
                return _lineCount * DefaultFontSize * LineHeightRatio;
            }
        }

        /// <summary>The box of the laid-out text in local space, centred on the object.</summary>
        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(preferredWidth, preferredHeight, 0f)); }
        }

        /// <summary>Lays the text out again now (text info, sizes and vertex colours).</summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false)
        {
            Regenerate(true);
        }

        /// <summary>Hands the edited vertex data to the mesh; with nothing drawn the data simply stays in textInfo.</summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags)
        {
        }

        private void Regenerate(bool force)
        {
            if (!force && !_dirty && _textInfo != null)
            {
                return;
            }
            _dirty = false;
            List<TMP_CharacterInfo> characters = new List<TMP_CharacterInfo>();
            List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
            int openLink = -1;
            int visible = 0;
            int lineLength = 0;
            _lineCount = 0;
            _longestLine = 0;
            string source = _text ?? string.Empty;
            int i = 0;
            while (i < source.Length)
            {
                string tagName;
                string tagValue;
                bool closing;
                int tagEnd = ReadTag(source, i, out tagName, out tagValue, out closing);
                if (tagEnd > i)
                {
                    if (tagName == "link")
                    {
                        if (!closing)
                        {
                            CloseLink(links, openLink, characters.Count);
                            TMP_LinkInfo link = new TMP_LinkInfo();
                            link.linkID = (tagValue ?? string.Empty).ToCharArray();
                            link.linkTextfirstCharacterIndex = characters.Count;
                            links.Add(link);
                            openLink = links.Count - 1;
                        }
                        else
                        {
                            CloseLink(links, openLink, characters.Count);
                            openLink = -1;
                        }
                    }
                    else if (tagName == "br")
                    {
                        EndLine(ref lineLength);
                    }
                    i = tagEnd;
                    continue;
                }
                char c = source[i];
                TMP_CharacterInfo info = new TMP_CharacterInfo();
                info.character = c;
                info.isVisible = !char.IsWhiteSpace(c) && !char.IsControl(c);
                info.vertexIndex = visible * 4;
                info.materialReferenceIndex = 0;
                characters.Add(info);
                if (info.isVisible)
                {
                    visible++;
                }
                if (c == '\n')
                {
                    EndLine(ref lineLength);
                }
                else if (c != '\r')
                {
                    lineLength++;
                }
                i++;
            }
            CloseLink(links, openLink, characters.Count);
            if (lineLength > 0 || _lineCount > 0)
            {
                EndLine(ref lineLength);
            }

            Color32[] colors = new Color32[visible * 4];
            Color32 vertexColor = _color;
            for (int v = 0; v < colors.Length; v++)
            {
                colors[v] = vertexColor;
            }
            TMP_MeshInfo mesh = new TMP_MeshInfo();
            mesh.colors32 = colors;
            _textInfo = new TMP_TextInfo(characters.ToArray(), links.ToArray(), new[] { mesh });
        }

        private void EndLine(ref int lineLength)
        {
            _lineCount++;
            if (lineLength > _longestLine)
            {
                _longestLine = lineLength;
            }
            lineLength = 0;
        }

        private static void CloseLink(List<TMP_LinkInfo> links, int openLink, int characterCount)
        {
            if (openLink < 0)
            {
                return;
            }
            TMP_LinkInfo link = links[openLink];
            link.linkTextLength = characterCount - link.linkTextfirstCharacterIndex;
            links[openLink] = link;
        }

        /// <summary>
        /// Reads a rich-text tag starting at start ("&lt;b&gt;", "&lt;/link&gt;", "&lt;link=\"id\"&gt;",
        /// "&lt;#ffddffff&gt;"); returns the index after it, or start when there is no known tag there
        /// (the "&lt;" is then an ordinary character).
        /// </summary>
        private static int ReadTag(string source, int start, out string name, out string value, out bool closing)
        {
            name = null;
            value = null;
            closing = false;
            if (source[start] != '<')
            {
                return start;
            }
            int end = source.IndexOf('>', start + 1);
            if (end < 0)
            {
                return start;
            }
            string body = source.Substring(start + 1, end - start - 1).Trim();
            if (body.Length == 0 || body.IndexOf('<') >= 0)
            {
                return start;
            }
            if (body[0] == '/')
            {
                closing = true;
                body = body.Substring(1).Trim();
            }
            if (body.Length > 0 && body[0] == '#')
            {
                name = "color";
                value = body;
                return end + 1;
            }
            int cut = body.IndexOfAny(new[] { '=', ' ' });
            string tag = (cut < 0 ? body : body.Substring(0, cut)).ToLowerInvariant();
            if (!_tagNames.Contains(tag))
            {
                return start;
            }
            name = tag;
            if (cut >= 0 && body[cut] == '=')
            {
                value = body.Substring(cut + 1).Trim().Trim('"', '\'');
            }
            return end + 1;
        }
    }
}
