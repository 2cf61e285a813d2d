/*
 * Shows the load button only while a save file exists. The check runs in Start and again on each
 * OnEnable, so re-enabling this object reflects any saves written or removed in the meantime.
 */
using Traces.SaveSystem;
using UnityEngine;

namespace Traces.UI
{
    public class HideLoadButtonWithoutSave : MonoBehaviour
    {
        [SerializeField] private GameObject loadButton;
        // Start is called before the first frame update
        void Start()
        {
            updateState();
        }

        private void OnEnable()
        {
            updateState();
        }

        private void updateState()
        {
            if (SaveSystemUtilities.HasSaveFile())
            {
                loadButton.SetActive(true);
            }
            else
            {
                loadButton.SetActive(false);
            }
        }
    }
}
