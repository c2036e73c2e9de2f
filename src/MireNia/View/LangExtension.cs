using System;
using System.Windows.Markup;

namespace MireNia.View
{
    /// <summary>
    /// A text of the language files in XAML: {v:Lang LNG_PARAM_GROUP} gives the key's text in the
    /// current language, and the key itself when the files have no text for it.
    /// </summary>
    public class LangExtension : MarkupExtension
    {
        public LangExtension(string key)
        {
            Key = key;
        }

        /// <summary>
        /// Language key, e.g. "LNG_PARAM_GROUP".
        /// </summary>
        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return LanguageSwitch.XmlLangDictionary.Get(Key, Key);
        }
    }
}
