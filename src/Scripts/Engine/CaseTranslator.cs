/*
 * Rewrites the letter case of a string in one of five modes, using a singleton that holds no
 * state. OriginalCaptionsCase is fixed when the class is first used: Upper when
 * Versions.IsSmallScreen is true, otherwise first-letter-upper.
 */
namespace Assets.Scripts.Engine
{
    public class CaseTranslator : SimpleSingleton<CaseTranslator>
    {
        public enum Case
        {
            AsIs = 0,
            Lower = 1,
            Upper = 2,
            MakeFirstLetterUpper = 3,
            MakeLetterAfterWhiteSpaceUpper = 4
        }

        public static Case OriginalCaptionsCase = Versions.IsSmallScreen ? Case.Upper : Case.MakeFirstLetterUpper;

        public string TranslateCase(string objectToTranslate, Case targetCase)
        {
            switch (targetCase)
            {
                case Case.AsIs:
                    return objectToTranslate;
                case Case.Lower:
                    // ToLower and ToUpper use the current culture. A null input throws in these
                    // modes, while AsIs returns it unchanged.
                    return objectToTranslate.ToLower();
                case Case.Upper:
                    return objectToTranslate.ToUpper();
                case Case.MakeFirstLetterUpper:
                    string tmp = objectToTranslate;
                    // An empty string skips this block and comes back empty; otherwise only index
                    // 0 is upper-cased, so "hello world" gives "Hello world".
                    if (tmp.Length > 0)
                    {
                        tmp = tmp[0] + string.Empty;
                        tmp = tmp.ToUpper();
                        tmp += objectToTranslate.Substring(1);
                    }
                    return tmp;
                case Case.MakeLetterAfterWhiteSpaceUpper:
                    string tmp2 = objectToTranslate;
                    bool upNextTime = true;
                    for (int i = 0; i < tmp2.Length; i++)
                    {
                        if (upNextTime)
                        {
                            string str = tmp2[i] + string.Empty;
                            str = str.ToUpper();
                            tmp2 = tmp2.Substring(0, i) + str + (i + 1 >= tmp2.Length ? string.Empty : tmp2.Substring(i + 1));
                            upNextTime = false;
                        }
                        // Only the space character (code 32) arms the next upper-casing, so "new
                        // york-city" becomes "New York-city"; tabs and hyphens do not count.
                        if (tmp2[i] == 32)
                        {
                            upNextTime = true;
                        }
                    }
                    return tmp2;
            }

            return objectToTranslate;
        }
    }
}
