using System;
using System.Globalization;
using UnityEngine;

namespace GM.Plugins.DailyReward
{
    /// <summary>
    /// Gives gold once per calendar day: when a new day has come since the last reward (or since the
    /// first start), shows its panel and credits the reward. Kept across scenes.
    /// </summary>
    public class DailyRewardScript : MonoBehaviour
    {
        private const string LastRewardDateKey = "DailyReward.LastDate";
        private const string DateFormat = "yyyy-MM-dd";

        public static DailyRewardScript instance = null;

        /// <summary>
        /// Set by PlayerData before Start: false on the very first start, true afterwards.
        /// </summary>
        public bool showAtStart;

        [SerializeField] private GameObject _panel;
        [SerializeField] private int _reward;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Start()
        {
            // The first start only records its day, so the first reward comes on a later day.
            if (!PlayerPrefs.HasKey(LastRewardDateKey))
            {
                SaveRewardDate();
            }

            if (showAtStart)
            {
                CheckAndShow();
            }
        }

        public void CheckAndShow()
        {
            var today = DateTime.Today.ToString(DateFormat, CultureInfo.InvariantCulture);
            var lastDate = DateTime.ParseExact(PlayerPrefs.GetString(LastRewardDateKey, today), DateFormat, CultureInfo.InvariantCulture);
            if (DateTime.Today <= lastDate)
            {
                return;
            }

            SaveRewardDate();
            _panel.SetActive(true);
            PlayerData.Instance.Gold += _reward;
            PlayerData.Instance.Save();
            Debug.Log("Daily reward: " + _reward);
        }

        private void SaveRewardDate()
        {
            PlayerPrefs.SetString(LastRewardDateKey, DateTime.Today.ToString(DateFormat, CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }
    }
}
