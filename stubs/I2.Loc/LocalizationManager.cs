// Stand-in for I2 Localization's LocalizationManager: languages and terms read from the game's language table (I2Languages.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        // The chosen language is kept in PlayerPrefs under this key, so a new start keeps it.
        private const string PrefsKey = "I2 Language";

        private static bool loaded;
        private static readonly List<string> names = new List<string>();
        private static readonly List<string> codes = new List<string>();
        // term -> (language code -> text)
        private static readonly Dictionary<string, Dictionary<string, string>> terms = new Dictionary<string, Dictionary<string, string>>();
        private static string currentLanguage = string.Empty;

        // Raised after the current language changes.
        public static event OnLocalizeCallback OnLocalizeEvent;

        static LocalizationManager()
        {
            Engine.OnReset += () =>
            {
                loaded = false;
                OnLocalizeEvent = null;
            };
        }

        // Setting a language that is not in the table changes nothing.
        public static string CurrentLanguage
        {
            get
            {
                Load();
                return currentLanguage;
            }
            set
            {
                Load();
                if (!names.Contains(value) || value == currentLanguage)
                {
                    return;
                }
                currentLanguage = value;
                PlayerPrefs.SetString(PrefsKey, value);
                if (OnLocalizeEvent != null)
                {
                    OnLocalizeEvent();
                }
            }
        }

        public static string CurrentLanguageCode
        {
            get { return GetLanguageCode(CurrentLanguage); }
        }

        public static List<string> GetAllLanguages()
        {
            Load();
            return new List<string>(names);
        }

        // The code of a language name, empty when the table has no such language.
        public static string GetLanguageCode(string language)
        {
            Load();
            int i = names.IndexOf(language);
            return i < 0 ? string.Empty : codes[i];
        }

        // The language name of a code, null when the table has no such code.
        public static string GetLanguageFromCode(string code)
        {
            Load();
            int i = codes.IndexOf(code);
            return i < 0 ? null : names[i];
        }

        // The term's text in the current language (or overrideLanguage), the term itself when the table
        // has no text for it. The table holds no right-to-left language and no {[PARAM]} tags, so the
        // RTL and parameter options leave the text as it is.
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            Load();
            if (Term == null)
            {
                return null;
            }
            string code = GetLanguageCode(overrideLanguage ?? currentLanguage);
            Dictionary<string, string> texts;
            string text;
            if (terms.TryGetValue(Term, out texts) && texts.TryGetValue(code, out text) && !string.IsNullOrEmpty(text))
            {
                return text;
            }
            return Term;
        }

        private static void Load()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            names.Clear();
            codes.Clear();
            terms.Clear();
            currentLanguage = string.Empty;

            string path = Path.Combine(Application.dataPath, "I2Languages.json");
            if (!File.Exists(path))
            {
                Debug.LogWarning("Language table not found: " + path);
                return;
            }
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonElement language in doc.RootElement.GetProperty("languages").EnumerateArray())
                {
                    names.Add(language.GetProperty("name").GetString());
                    codes.Add(language.GetProperty("code").GetString());
                }
                foreach (JsonProperty term in doc.RootElement.GetProperty("terms").EnumerateObject())
                {
                    Dictionary<string, string> texts = new Dictionary<string, string>();
                    foreach (JsonProperty text in term.Value.EnumerateObject())
                    {
                        texts[text.Name] = text.Value.GetString();
                    }
                    terms[term.Name] = texts;
                }
            }

            // The saved choice, else the first language of the table (English).
            string saved = PlayerPrefs.GetString(PrefsKey, string.Empty);
            if (names.Contains(saved))
            {
                currentLanguage = saved;
            }
            else if (names.Count > 0)
            {
                currentLanguage = names[0];
            }
        }
    }
}
