/*
 * Decides whether a nickname is acceptable. Every character must be an ASCII Latin letter, digit,
 * hyphen or underscore, the length must be 2 to 20, and the first character must be a letter. The
 * name must not be null.
 */
namespace Assets.Scripts.Game.Data
{
    public static class NickNameValidator
    {
        public static bool IsLegalNickname(string name)
        {
            for (int i = 0; i < name.Length; i++)
            {
                char c = name[i];
                if (IsLatinLetter(c) || c == '-' || c == '_' || (c >= '0' && c <= '9'))
                {
                    continue;
                }
                return false;
            }
            if (name.Length < 2 || name.Length > 20)
            {
                return false;
            }
            // The length check above already excludes empty names, so only the leading-letter test
            // decides here; for example "_ab" passes the character and length checks but fails on
            // its first character.
            return name.Length <= 0 || IsLatinLetter(name[0]);
        }

        static bool IsLegalSymbol(char c)
        {
            return IsLatinLetter(c) || c == '-' || c == '_' || (c >= '0' && c <= '9');
        }

        public static bool IsLatinLetter(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
        }
    }
}
