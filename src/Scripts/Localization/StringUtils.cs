using System.Text;

namespace Assets.Scripts.Localization
{
    public static class StringUtils
    {
        private const char ZeroWidthSpace = '\u200B';

        /// <summary>
        /// Japanese text has no spaces, so the UI could only break its lines at the end of the
        /// text. A zero-width space is put between two Japanese characters to allow a break there,
        /// but not before closing punctuation or the prolonged sound mark, which must not start a
        /// line.
        /// </summary>
        public static string FixJpnString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var builder = new StringBuilder(text.Length * 2);
            for (var i = 0; i < text.Length; i++)
            {
                builder.Append(text[i]);
                if (i + 1 < text.Length && IsJapanese(text[i]) && IsJapanese(text[i + 1]) && !IsNoBreakBefore(text[i + 1]))
                {
                    builder.Append(ZeroWidthSpace);
                }
            }
            return builder.ToString();
        }

        private static bool IsJapanese(char c)
        {
            return (c >= '\u3000' && c <= '\u30FF')      // punctuation, hiragana, katakana
                || (c >= '\u4E00' && c <= '\u9FFF')      // kanji
                || (c >= '\uFF00' && c <= '\uFFEF');     // full-width forms
        }

        private static bool IsNoBreakBefore(char c)
        {
            return "、。，．・：；？！ー）」』】〉》〕｝ぁぃぅぇぉっゃゅょゎァィゥェォッャュョヮヵヶ".IndexOf(c) >= 0;
        }
    }
}
