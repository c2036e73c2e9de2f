using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MireNia.ClassContent;

namespace LanguageSwitch
{
    /// <summary>
    /// Texts of the user interface by key (e.g. "LNG_DLG_ERROR"), in the language chosen in the
    /// settings. The texts are read from the language files on first use.
    /// </summary>
    public static class XmlLangDictionary
    {
        private static readonly object _lock = new object();
        private static readonly object _loadLock = new object();
        private static readonly Dictionary<string, string> _texts = new Dictionary<string, string>();
        private static volatile bool _isLoaded;

        /// <summary>
        /// Text of key in the current language, or defaultValue when there is no text for key.
        /// </summary>
        /// <param name="key">text key, e.g. "LNG_MENU_PROJECT"</param>
        /// <param name="defaultValue">what to return when key has no text</param>
        public static string Get(string key, string defaultValue = null)
        {
            EnsureLoaded();
            if (key == null) return defaultValue;
            lock (_lock)
            {
                string text;
                return _texts.TryGetValue(key, out text) ? text : defaultValue;
            }
        }

        /// <summary>
        /// Stores text for key; a later file replaces a text an earlier one gave.
        /// </summary>
        internal static void Set(string key, string text)
        {
            lock (_lock)
            {
                _texts[key] = text;
            }
        }

        /// <summary>
        /// On first use, loads the language files of the add-in's language folder: every XML file
        /// whose name contains "language", in order of the version number after the '_'
        /// (language_1.xml before language_2.xml), so the newest file has the last word.
        /// </summary>
        private static void EnsureLoaded()
        {
            if (_isLoaded) return;
            // Callers on other threads wait here until the files are read, so none of them sees a
            // half-filled dictionary.
            lock (_loadLock)
            {
                if (_isLoaded) return;
                try
                {
                    if (Directory.Exists(ClassConstant.JalraRel))
                    {
                        IEnumerable<string> files = Directory.GetFiles(ClassConstant.JalraRel, "*.xml")
                            .Where(f => Path.GetFileName(f).Contains("language"))
                            .OrderBy(f => FileVersion(f))
                            .ThenBy(f => f);
                        foreach (string file in files)
                        {
                            Language.DataLanguageLoad(file);
                        }
                    }
                }
                catch (Exception)
                {
                    // An unreadable folder leaves the dictionary empty: every lookup then gives
                    // the caller's default.
                }
                _isLoaded = true;
            }
        }

        /// <summary>
        /// Version number of a file named code_version.xml, 0 when it has none.
        /// </summary>
        private static int FileVersion(string path)
        {
            string[] parts = Path.GetFileNameWithoutExtension(path).Split('_');
            int version;
            return parts.Length > 1 && int.TryParse(parts[1], out version) ? version : 0;
        }
    }
}
