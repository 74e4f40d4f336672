// Stand-in for Unity's UnityEngine.UI.Text and TextAnchor: holds the string and its settings; nothing is drawn.
using System.Text;

// The preferred size is estimated plainly from the visible characters and the font size (half an em per character,
// one line height per line).
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private const float CharacterWidth = 0.5f;

        private string _text = "";

        protected Text()
        {
        }

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        public bool supportRichText { get; set; } = true;

        public float lineSpacing { get; set; } = 1f;

        /// <summary>The width of the longest line, unwrapped.</summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in VisibleText().Split('\n'))
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * fontSize * CharacterWidth;
            }
        }

        /// <summary>The height of the lines, each wrapped at the width of the rect when it has one.</summary>
        public virtual float preferredHeight
        {
            get
            {
                string visible = VisibleText();
                if (visible.Length == 0)
                {
                    return 0f;
                }
                float width = rectTransform == null ? 0f : rectTransform.rect.width;
                int perLine = width > 0f ? Mathf.Max(1, (int)(width / (fontSize * CharacterWidth))) : int.MaxValue;
                int lines = 0;
                foreach (string line in visible.Split('\n'))
                {
                    lines += line.Length == 0 ? 1 : (line.Length + perLine - 1) / perLine;
                }
                return lines * fontSize * lineSpacing;
            }
        }

        /// <summary>The text without its rich-text tags (when rich text is on).</summary>
        private string VisibleText()
        {
            if (!supportRichText || _text.IndexOf('<') < 0)
            {
                return _text;
            }
            StringBuilder visible = new StringBuilder(_text.Length);
            int i = 0;
            while (i < _text.Length)
            {
                int close = _text[i] == '<' ? _text.IndexOf('>', i) : -1;
                if (close > i && IsTag(_text.Substring(i + 1, close - i - 1)))
                {
                    i = close + 1;
                    continue;
                }
                visible.Append(_text[i]);
                i++;
            }
            return visible.ToString();
        }

        private static bool IsTag(string inner)
        {
            string name = inner.TrimStart('/');
            int end = name.IndexOf('=');
            name = end >= 0 ? name.Substring(0, end) : name;
            return name == "b" || name == "i" || name == "size" || name == "color" || name == "material" || name == "quad";
        }
    }
}
