/*
 * Holds key and translation pairs in an asset created from the editor, and answers lookups by
 * scanning them in order.
 */
using UnityEngine;

namespace Traces
{
    [CreateAssetMenu(fileName = "New Locale Data", menuName = "Guardian/Locale")]
    public class LocaleData : ScriptableObject
    {
        [SerializeField] LocalisationEntry[] items;

        public string this[string key]
        {
            get
            {
                // With duplicate keys the first match wins; a missing key gives null, which Il8n
                // treats as absent and then tries the default locale.
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i].Key == key)
                        return items[i].Translation;
                }

                return null;
            }
        }
    }

    [System.Serializable]
    public class LocalisationEntry
    {
        public string Key;
        public string Translation;
    }
}
