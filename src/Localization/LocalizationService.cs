using System.Collections.Generic;
using UnityEngine;

namespace GM.Localization
{
    /// <summary>
    /// Gives the game's texts by key in the current language, English until switched.
    /// </summary>
    public class LocalizationService : MonoSingleton<LocalizationService>
    {
        private const string TablePath = "Localization";
        private const string English = "English";
        private const string Russian = "Russian";

        private string _localization = English;
        private Dictionary<string, LocalizationEntry> _entries;

        /// <summary>
        /// Current language, "English" or "Russian"; texts asked for afterwards come in it.
        /// </summary>
        public string Localization
        {
            get { return _localization; }
            set { _localization = value; }
        }

        /// <summary>
        /// A key with no text in the current language gives the key itself.
        /// </summary>
        public string GetTextByKey(string key)
        {
            if (_entries == null)
            {
                LoadTable();
            }

            LocalizationEntry entry;
            if (key == null || !_entries.TryGetValue(key, out entry))
            {
                return key;
            }

            var text = _localization == Russian ? entry.Russian : entry.English;
            return string.IsNullOrEmpty(text) ? key : text;
        }

        /// <summary>
        /// Read on first use, since the service can be created in the middle of a scene's start.
        /// </summary>
        private void LoadTable()
        {
            _entries = new Dictionary<string, LocalizationEntry>();
            var table = Resources.Load<LocalizationTable>(TablePath);
            foreach (var entry in table.Entries)
            {
                _entries[entry.Key] = entry;
            }
        }
    }
}
