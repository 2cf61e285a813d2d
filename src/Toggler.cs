/*
 * Flips the active state of each listed object, so one call shows hidden ones and hides shown
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class Toggler : MonoBehaviour
{
    [SerializeField] private List<GameObject> objList = new List<GameObject>();

    public void Toggle()
    {
        foreach(GameObject obj in objList)
        {
            obj.SetActive(!obj.activeSelf);
        }
    }
}
