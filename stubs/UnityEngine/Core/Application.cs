// Stand-in for Unity's Application and Screen: a phone-sized portrait screen, the machine's language.
using System.Globalization;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown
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
                return culture.Equals(CultureInfo.InvariantCulture) ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }
}
