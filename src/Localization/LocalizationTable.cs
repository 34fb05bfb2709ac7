using System;
using System.Collections.Generic;
using UnityEngine;

namespace GM.Localization
{
    /// <summary>
    /// The game's texts by key, in every language; read from Resources/Localization.
    /// </summary>
    public class LocalizationTable : ScriptableObject
    {
        public List<LocalizationEntry> Entries;
    }

    [Serializable]
    public class LocalizationEntry
    {
        public string Key;
        public string English;
        public string Russian;
    }
}
