// Stand-in for Smart Localization: the texts of the root language file that ships with the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;
        public static LanguageManager Instance => instance ?? (instance = new LanguageManager());

        readonly Dictionary<string, string> texts = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "SmartLocalizationLanguage", "Language.resx"))
            .Root.Elements("data").ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value"));

        public bool HasKey(string key) => texts.ContainsKey(key);
        public string GetTextValue(string key) => texts[key];
    }
}
