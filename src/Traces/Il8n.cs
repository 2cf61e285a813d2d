/*
 * Looks up translated strings by key in locale assets loaded from Resources under Locales/, and
 * falls back to the en-GB asset when the current locale gives null or empty text. The static
 * constructor loads both locales and, on first run, saves the default as the stored preference.
 * ChangeLocale saves the new choice, reloads the current locale and raises OnLocaleChanged so that
 * listeners can refresh.
 */
using System;
using System.Text;
using UnityEngine;

namespace Traces
{
    public static class Il8n
    {
        public static event Action OnLocaleChanged;

        private static LocaleData defaultLocale;
        private static LocaleData currentLocale;

        private static readonly string pref = "locale";
        private static readonly string defaultLocalePref = "en-GB";

        static Il8n()
        {
            defaultLocale = loadLocale(defaultLocalePref);

            if (!PlayerPrefs.HasKey(pref))
            {
                PlayerPrefs.SetString(pref, defaultLocalePref);
                PlayerPrefs.Save();
            }

            currentLocale = loadLocale(PlayerPrefs.GetString(pref));
        }

        public static string __(string key, int count = 0)
        {
            var text = currentLocale[key];
            if (!string.IsNullOrEmpty(text))
                return text;
            // Returns null when neither locale has the key.
            return defaultLocale[key];
        }

        public static void ChangeLocale(string locale)
        {
            // Returning early when the locale is unchanged skips a reload and an event that
            // nothing needs.
            if (PlayerPrefs.GetString(pref) == locale)
                return;

            PlayerPrefs.SetString(pref, locale);
            PlayerPrefs.Save();
            currentLocale = loadLocale(locale);
            OnLocaleChanged?.Invoke();
        }

        private static LocaleData loadLocale(string locale) => Resources.Load<LocaleData>($"Locales/{locale}");
    }
}
