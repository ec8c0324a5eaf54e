// Stand-in for the Barrage engine: Barrage.Language.LanguageManager and LanguageExtender, the text
// lookup (real: texts read from Content/Languages/<language>.xml under the program's folder; the game
// ships one, "en"; a key with no text gives the key itself).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Barrage.Language
{
    /// <summary>The texts of the current language, by key.</summary>
    public class TextTable
    {
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        /// <summary>The text of the key, or the key itself when the language has none.</summary>
        public string this[string key]
        {
            get
            {
                string text;
                if (key == null) return null;
                return texts.TryGetValue(key, out text) ? text : key;
            }
        }

        internal void Load(string file)
        {
            texts.Clear();
            // Language file: <texts language="en"><text key="KEY">Text</text>...</texts>
            XmlDocument xd = new XmlDocument();
            xd.Load(file);
            foreach (XmlNode xn in xd.DocumentElement.ChildNodes)
            {
                if (xn.NodeType != XmlNodeType.Element || xn.Name != "text") continue;
                XmlAttribute key = xn.Attributes["key"];
                if (key != null) texts[key.Value] = xn.InnerText;
            }
        }
    }

    public static class LanguageManager
    {
        /// <summary>The language the game ships with.</summary>
        public const string DefaultLanguage = "en";

        static readonly TextTable texts = new TextTable();
        static string language;

        public static TextTable Texts
        {
            get
            {
                if (language == null) Language = DefaultLanguage;
                return texts;
            }
        }

        /// <summary>The current language's name. Setting a language whose file is missing keeps the current one.</summary>
        public static string Language
        {
            get
            {
                if (language == null) Language = DefaultLanguage;
                return language;
            }
            set
            {
                if (value != null && value == language) return;
                string file = FileFor(value);
                if (file == null || !File.Exists(file))
                {
                    if (language != null) return;
                    value = DefaultLanguage;
                    file = FileFor(value);
                    if (!File.Exists(file))
                    {
                        language = value;
                        Console.Error.WriteLine("(no language file: " + file + ")");
                        return;
                    }
                }
                texts.Load(file);
                language = value;
            }
        }

        static string FileFor(string name)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) return null;
            return Path.Combine(AppContext.BaseDirectory, "Content", "Languages", name + ".xml");
        }
    }

    public static class LanguageExtender
    {
        /// <summary>The key's text in the current language (the key itself when there is none).</summary>
        public static string Translate(this string key)
        {
            return LanguageManager.Texts[key];
        }
    }
}
