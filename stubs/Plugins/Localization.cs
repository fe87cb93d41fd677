// Stand-in for the I2 Localization plug-in (I2.Loc; not on this machine): a LanguageSource holds the English
// text of each term, LocalizationManager answers translations from the sources, and Localize writes the
// translation of its term into the UnityEngine.UI.Text beside it (at each SetTerm, and when enabled in another
// language than the one it last wrote).
//
// The terms file that LanguageSource.Load reads (the start ships it): UTF-8 text, one term a line,
//     key<TAB>English text
// The key is the term's full name, category included ("Tutorial/tuto_intro"); in the text, \n stands for a
// line break, \t for a tab and \\ for a backslash. Blank lines and lines that start with # are skipped.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace I2.Loc
{
    public class LanguageSource : MonoBehaviour
    {
        public const string Language = "English";
        internal readonly Dictionary<string, string> terms = new Dictionary<string, string>();

        /// <summary>Reads the terms file at path (format above) into this source and makes it answer translations.</summary>
        public void Load(string path)
        {
            foreach (var line in File.ReadAllLines(path))
            {
                if (line.Length == 0 || line[0] == '#') continue;
                int tab = line.IndexOf('\t');
                if (tab < 0) throw new InvalidDataException(path + ": no tab between key and text in '" + line + "'");
                terms[line.Substring(0, tab)] = Unescape(line.Substring(tab + 1));
            }
            if (!LocalizationManager.Sources.Contains(this)) LocalizationManager.Sources.Add(this);
        }

        static string Unescape(string text)
        {
            var plain = new System.Text.StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != '\\' || i + 1 == text.Length) plain.Append(text[i]);
                else
                {
                    char next = text[++i];
                    plain.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
                }
            }
            return plain.ToString();
        }

        void OnDestroy() => LocalizationManager.Sources.Remove(this);
    }

    public static class LocalizationManager
    {
        public static readonly List<LanguageSource> Sources = new List<LanguageSource>();

        static LocalizationManager() => Runtime.onReset += Sources.Clear;

        /// <summary>The sources hold English only.</summary>
        public static string CurrentLanguage { get; set; } = LanguageSource.Language;

        /// <summary>The term's text; empty when no source has the term.</summary>
        public static string GetTermTranslation(string Term)
        {
            foreach (var source in Sources)
                if (source.terms.TryGetValue(Term, out var text)) return text;
            return string.Empty;
        }

        /// <summary>Whether the sources have this language ("English (United States)" counts as English
        /// when the region may be dropped).</summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true)
        {
            if (AllowDiscartingRegion && Language.Contains(" (")) Language = Language.Substring(0, Language.IndexOf(" ("));
            return Sources.Count > 0 && Language == LanguageSource.Language;
        }
    }

    public class Localize : MonoBehaviour
    {
        [SerializeField] string mTerm;

        public string Term
        {
            get => mTerm;
            set => SetTerm(value);
        }

        /// <summary>Sets the term and writes its translation into the Text beside this; the secondary term
        /// (a font) has nothing to do here.</summary>
        public void SetTerm(string primary, string secondary = null)
        {
            mTerm = primary;
            OnLocalize();
        }

        string localizedIn; // the language of the translation written last

        // Enabled again, it writes its translation only when the language has changed since.
        void OnEnable()
        {
            if (localizedIn != LocalizationManager.CurrentLanguage) OnLocalize();
        }

        public void OnLocalize()
        {
            var text = GetComponent<Text>();
            if (string.IsNullOrEmpty(mTerm) || text == null) return;
            var translation = LocalizationManager.GetTermTranslation(mTerm);
            if (translation.Length == 0) return;
            text.text = translation;
            localizedIn = LocalizationManager.CurrentLanguage;
        }
    }
}
