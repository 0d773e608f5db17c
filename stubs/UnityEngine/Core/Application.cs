// Stand-in for Unity's Application and Screen: a phone-sized portrait screen, the machine's language.
using System.Globalization;

namespace UnityEngine
{
    /// <summary>The languages the game tells apart; any other reads as English.</summary>
    public enum SystemLanguage
    {
        /// <summary>
        /// Unity's SystemLanguage has dozens of values, Unknown among them, but here there are just
        /// these six.
        /// </summary>
        English, German, Japanese, Russian, ChineseSimplified, ChineseTraditional
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                {
                    var n = culture.Name;
                    return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO")
                        ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                var english = culture.Parent == CultureInfo.InvariantCulture ? culture.EnglishName : culture.Parent.EnglishName;
                foreach (SystemLanguage lang in System.Enum.GetValues(typeof(SystemLanguage)))
                {
                    if (english.StartsWith(lang.ToString()))
                    {
                        return lang;
                    }
                }
                return SystemLanguage.English;
            }
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }
}
