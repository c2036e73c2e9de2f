using System;
using System.Xml;
using MireNia.Properties;

namespace LanguageSwitch
{
    /// <summary>
    /// Reads language files into XmlLangDictionary. A language file holds one Text element per
    /// key with the text of each language in the attribute named by its code:
    /// &lt;Text Key="LNG_DLG_ERROR" en="Error" de="Fehler" /&gt;.
    /// </summary>
    public static class Language
    {
        /// <summary>
        /// Texts are taken from the attribute named Settings.Default.Language; where a key has no
        /// text in that language, from this one.
        /// </summary>
        private const string FallbackLanguage = "en";

        /// <summary>
        /// Loads the texts of the language file at path into the dictionary, replacing texts of
        /// the same keys loaded before. A file that cannot be read leaves the dictionary as it is.
        /// </summary>
        /// <param name="path">full path of the language file</param>
        public static void DataLanguageLoad(string path)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.Load(path);
            }
            catch (Exception)
            {
                return;
            }

            string language = Settings.Default.Language;
            foreach (XmlElement element in document.GetElementsByTagName("Text"))
            {
                string key = element.GetAttribute("Key");
                if (string.IsNullOrEmpty(key)) continue;

                XmlAttribute text = (string.IsNullOrEmpty(language) ? null : element.Attributes[language])
                                    ?? element.Attributes[FallbackLanguage];
                if (text != null)
                {
                    XmlLangDictionary.Set(key, text.Value);
                }
            }
        }
    }
}
