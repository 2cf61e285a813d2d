/*
 * Keeps a UI Text component showing the translation for its key, and refreshes it at Start, on
 * each enable, and on every locale change while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Traces
{
    [RequireComponent(typeof(Text))]
    public class TextTranslator : MonoBehaviour
    {
        [SerializeField]
        string translationKey;

        Text text;

        // Start is called before the first frame update
        void Start()
        {
            text = GetComponent<Text>();
            updateText();
        }

        void OnEnable()
        {
            if (Application.isPlaying)
            {
                Il8n.OnLocaleChanged += updateText;
                updateText();
            }
        }

        void OnDisable()
        {
            if (Application.isPlaying)
            {
                // Unsubscribing stops the static event from calling disabled components.
                Il8n.OnLocaleChanged -= updateText;
            }
        }

        void updateText()
        {
            // OnEnable runs before Start, so text is still null on the first enable; this guard
            // skips that call and Start fills the text instead.
            if (translationKey == null || translationKey == string.Empty || text == null)
                return;
            text.text = Il8n.__(translationKey);
        }
    }
}
