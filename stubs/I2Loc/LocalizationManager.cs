// Replacement for the I2 Localization package (I2.Loc: LocalizationManager, ScriptLocalization, Localize), working:
// languages and terms come from Localization.csv next to the program (first row "Key", then "Language;code"
// columns; one term a row). The chosen language is kept in PlayerPrefs; a change relabels every Localize component
// and raises OnLocalizeEvent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        private const string LanguagePref = "I2 Language";

        private static List<string> languages;
        private static List<string> codes;
        private static Dictionary<string, string[]> terms;
        private static string currentLanguage;
        private static string dataFile;

        public static event OnLocalizeCallback OnLocalizeEvent;

        static LocalizationManager()
        {
            // A new world: the language is read again from its PlayerPrefs, the old listeners are gone.
            Engine.OnReset += () =>
            {
                languages = null;
                OnLocalizeEvent = null;
                Localize.Live.Clear();
            };
        }

        /// <summary>The data file; by default Localization.csv in the program's folder. Setting it reloads the data.</summary>
        public static string DataFile
        {
            get { return dataFile ?? Path.Combine(AppContext.BaseDirectory, "Localization.csv"); }
            set
            {
                dataFile = value;
                languages = null;
            }
        }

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
                if (!languages.Contains(value))
                {
                    Debug.LogWarning("I2 Localization: no language " + value);
                    return;
                }
                if (value == currentLanguage)
                {
                    return;
                }
                currentLanguage = value;
                PlayerPrefs.SetString(LanguagePref, value);
                LocalizeAll();
            }
        }

        public static List<string> GetAllLanguages()
        {
            Load();
            return new List<string>(languages);
        }

        public static string GetLanguageCode(string language)
        {
            Load();
            int index = languages.IndexOf(language);
            return index < 0 ? string.Empty : codes[index];
        }

        /// <summary>The term in the current language (the first language when that cell is empty); null for an unknown term.</summary>
        public static string GetTermTranslation(string term)
        {
            Load();
            string[] row;
            if (term == null || !terms.TryGetValue(term, out row))
            {
                return null;
            }
            string text = row[languages.IndexOf(currentLanguage)];
            return string.IsNullOrEmpty(text) ? row[0] : text;
        }

        /// <summary>Relabels the enabled Localize components and tells the listeners.</summary>
        public static void LocalizeAll()
        {
            foreach (Localize localize in Localize.Live.ToArray())
            {
                if (localize != null)
                {
                    localize.OnLocalize();
                }
            }
            if (OnLocalizeEvent != null)
            {
                OnLocalizeEvent();
            }
        }

        private static void Load()
        {
            if (languages != null)
            {
                return;
            }
            languages = new List<string>();
            codes = new List<string>();
            terms = new Dictionary<string, string[]>();
            // Terms come from this CSV file; the I2 Localization package reads them from its
            // LanguageSource assets instead.
            string path = DataFile;
            if (!File.Exists(path))
            {
                Debug.LogError("I2 Localization: missing data file " + path);
                languages.Add("English");
                codes.Add("en");
                currentLanguage = "English";
                return;
            }
            List<List<string>> rows = ParseCsv(File.ReadAllText(path, Encoding.UTF8));
            for (int i = 1; i < rows[0].Count; i++)
            {
                string[] nameAndCode = rows[0][i].Split(';');
                languages.Add(nameAndCode[0].Trim());
                codes.Add(nameAndCode.Length > 1 ? nameAndCode[1].Trim() : string.Empty);
            }
            for (int r = 1; r < rows.Count; r++)
            {
                if (rows[r].Count == 0 || string.IsNullOrEmpty(rows[r][0]))
                {
                    continue;
                }
                string[] texts = new string[languages.Count];
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i] = i + 1 < rows[r].Count ? rows[r][i + 1] : string.Empty;
                }
                terms[rows[r][0].Trim()] = texts;
            }
            string saved = PlayerPrefs.GetString(LanguagePref, string.Empty);
            currentLanguage = languages.Contains(saved) ? saved : languages[0];
        }

        /// <summary>Rows of comma separated fields; a field in double quotes may hold commas, newlines and "" for a quote.</summary>
        private static List<List<string>> ParseCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (c == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(c);
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (c != '\r' && c != '\uFEFF')
                {
                    field.Append(c);
                }
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }

    public static class ScriptLocalization
    {
        public static string Get(string term)
        {
            return LocalizationManager.GetTermTranslation(term);
        }
    }

    /// <summary>Puts the translation of <see cref="Term"/> into the text label (Text, TextMeshPro...) on the same object.</summary>
    public class Localize : MonoBehaviour
    {
        internal static readonly List<Localize> Live = new List<Localize>();

        public string Term;

        public void OnLocalize()
        {
            string text = LocalizationManager.GetTermTranslation(Term);
            if (text == null)
            {
                return;
            }
            foreach (Component component in GetComponents<Component>())
            {
                // Only the first component with a public, writable string property named text gets
                // the translation. I2's Localize component also handles other targets and
                // secondary terms, such as fonts.
                PropertyInfo property = component.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                if (property != null && property.PropertyType == typeof(string) && property.CanWrite)
                {
                    property.SetValue(component, text);
                    return;
                }
            }
        }

        private void OnEnable()
        {
            Live.Add(this);
            OnLocalize();
        }

        private void OnDisable()
        {
            Live.Remove(this);
        }
    }
}
