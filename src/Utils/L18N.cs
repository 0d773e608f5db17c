/*
 * Chooses, stores and cycles the interface language. Short codes such as en or zh_cn are the
 * stored form, the Languages enum is the form callers use, and FullLang holds the display names.
 * The choice lives in PlayerPrefs under LangTag; on first read it is seeded from the device
 * language by GetSysLang, which also records the detected code under SysLang. SetLang saves a new
 * choice and raises LanguageChanged. Next gives the language after the saved one in Langs order,
 * for a caller to pass to SetLang.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Utils {
    public static class L18N {

        /// <summary>
        /// Enum order differs from Langs; every conversion uses explicit switches or comparisons,
        /// never the numeric value.
        /// </summary>
        public enum Languages {
            Ru ,
            En,
            De,
            ZhCn,
            ZhTw,
            Jp,
        }

        public static readonly String LangTag = "lang";
        public static readonly String SysLang = "sys_lang";
        public static readonly String DefaultLang = "en";
        /// <summary>
        /// The order here fixes the cycle used by Next: en, ru, de, zh_cn, zh_tw, jp, then back to
        /// en.
        /// </summary>
        public static readonly String[] Langs = new string[] { "en", "ru", "de", "zh_cn", "zh_tw", "jp" };


        /// <summary>
        /// Maps each code in Langs to its display name in that language; filled once by the static
        /// constructor.
        /// </summary>
        public static readonly Dictionary<String, String> FullLang = new Dictionary<String, String>();

        static L18N() {

            FullLang.Add("en", "English");
            FullLang.Add("ru", "Русский");
            FullLang.Add("de", "Deutsch");
            FullLang.Add("zh_tw", "中文 (繁體)");
            FullLang.Add("zh_cn", "中文 (简体)");
            FullLang.Add("jp", "日本語");
        }

        /// <summary>
        /// Starts with an empty handler, so raising it never needs a null check, even with no
        /// subscribers.
        /// </summary>
        public static event Action<string> LanguageChanged = delegate(string lang) { };

        public static int GetLanguagesCount {
            get {
                return Langs.Length;
            }
        }

        /// <summary>
        /// An empty or missing value counts as unset. The device language is then saved, so later
        /// calls return the same code even if the device setting changes.
        /// </summary>
        public static string GetSavedLanguage() {
            var lang = PlayerPrefs.GetString(LangTag, string.Empty);
            if (String.IsNullOrEmpty(lang)) {
                string sys = GetSysLang();
                PlayerPrefs.SetString(LangTag, sys);
                lang = sys;
            }
            return lang;
        }

        /// <summary>
        /// Unknown enum values fall back to DefaultLang. Handlers run before the new code is saved,
        /// so a handler that calls GetSavedLanguage still sees the previous language.
        /// </summary>
        public static string SetLang(Languages language) {
            string lang;
            switch (language) {
                case Languages.Ru:
                    lang = "ru";
                    break;
                case Languages.En:
                    lang = "en";
                    break;
                case Languages.De:
                    lang = "de";
                    break;
                case Languages.ZhCn:
                    lang = "zh_cn";
                    break;
                case Languages.ZhTw:
                    lang = "zh_tw";
                    break;
                case Languages.Jp:
                    lang = "jp";
                    break;
                default:
                    lang = DefaultLang;
                    break;
            }
            LanguageChanged(lang);
            PlayerPrefs.SetString(LangTag, lang);
            return lang;
        }

        /// <summary>
        /// Null or empty input returns the code DefaultLang itself, not a display name; an unknown
        /// code returns the English display name.
        /// </summary>
        public static string Is(string language) {
            return String.IsNullOrEmpty(language) ? DefaultLang
                : (FullLang.ContainsKey(language) ? FullLang[language] : FullLang[DefaultLang]);
        }


        /// <summary>
        /// Saves nothing. A saved code missing from Langs gives an IndexOf of -1, which increments
        /// to 0, so the result is En. Example: a saved de is at index 2, so index 3 gives ZhCn.
        /// </summary>
        public static Languages Next() {
            var lang = GetSavedLanguage();

            int index = Langs.ToList().IndexOf(lang);
            if (index == Langs.Length - 1) {
                index = 0;
            }
            else {
                index++;
            }

            return As(Langs[index]);
        }


        /// <summary>
        /// Uses an exact, case-sensitive match, and any unknown code maps to En; language must be
        /// non-null.
        /// </summary>
        public static Languages As(string language) {
            if (language.Equals("en")) {
                return Languages.En;
            } else if (language.Equals("ru")) {
                return Languages.Ru;
            } else if (language.Equals("de")) {
                return Languages.De;
            }
            else if (language.Equals("zh_cn")) {
                return Languages.ZhCn;
            }
            else if (language.Equals("zh_tw")) {
                return Languages.ZhTw;
            }
            else if (language.Equals("jp")) {
                return Languages.Jp;
            }
            return Languages.En;
        }

        /// <summary>
        /// Return string language value
        /// </summary>
        public static string Is(Languages language) {
            switch (language) {
                case Languages.Ru:
                    return FullLang["ru"];
                case Languages.En:
                    return FullLang["en"];
                case Languages.De:
                    return FullLang["de"];
                case Languages.ZhCn:
                    return FullLang["zh_cn"];
                case Languages.ZhTw:
                    return FullLang["zh_tw"];
                case Languages.Jp:
                    return FullLang["jp"];
                default:
                    return FullLang[L18N.DefaultLang];
            }
        }

        /// <summary>
        /// Return language as string code 
        /// </summary>
        public static string As(Languages language) {
            switch (language) {
                case Languages.Ru:
                    return "ru";
                case Languages.En:
                    return "en";
                case Languages.De:
                    return "de";
                case Languages.ZhCn:
                    return "zh_cn";
                case Languages.ZhTw:
                    return "zh_tw";
                case Languages.Jp:
                    return "jp";
                default:
                    return FullLang[L18N.DefaultLang];
            }
        }

        /// <summary>
        /// Device languages outside the six supported ones map to DefaultLang. The detected code is
        /// written under SysLang only when it differs, ignoring case, from what is stored there;
        /// nothing in this class reads SysLang back.
        /// </summary>
        public static string GetSysLang()
        {
            var language = "en";
            switch (Application.systemLanguage)
            {
                case SystemLanguage.ChineseTraditional:
                    language = "zh_tw";
                    break;
                case SystemLanguage.ChineseSimplified:
                    language = "zh_cn";
                    break;
                case SystemLanguage.English:
                    language = "en";
                    break;
                case SystemLanguage.German:
                    language = "de";
                    break;
                case SystemLanguage.Japanese:
                    language = "jp";
                    break;
                case SystemLanguage.Russian:
                    language = "ru";
                    break;
                default:
                    language = L18N.DefaultLang;
                    break;
            }
            var savedSysLang = PlayerPrefs.GetString(SysLang, string.Empty);
            if (!language.Equals(savedSysLang, StringComparison.OrdinalIgnoreCase))
            {
                PlayerPrefs.SetString(SysLang, language);
            }
            return language;
        }
    }
}
