/*
 * Clicking this object's collider toggles the assigned object on or off.
 */
using UnityEngine;

public class CutsceneSkipMiddleManagement : MonoBehaviour
{
    [SerializeField] private GameObject obj;

    private void OnMouseDown()
    {
        obj.SetActive(!obj.activeSelf);
    }
}
