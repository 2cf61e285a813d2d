/*
 * Saves and restores local position, rotation and scale, which are relative to the parent, by
 * storing the whole component as JSON under one key.
 */
using UnityEngine;

namespace Traces.SaveSystem
{
  public class TransformSaver : SavedDataHandler
  {
    [SerializeField] private string prefix;
    [SerializeField, HideInInspector] private Vector3 position;
    [SerializeField, HideInInspector] private Quaternion rotation;
    [SerializeField, HideInInspector] private Vector3 scale;

    protected override void OnAfterDeserialize()
    {
      transform.localPosition = position;
      transform.localRotation = rotation;
      transform.localScale = scale;
    }
    protected override void OnBeforeSerialize()
    {
      position = transform.localPosition;
      rotation = transform.localRotation;
      scale = transform.localScale;
    }

    protected override System.Collections.Generic.IDictionary<string, object> getProperties()
    {
      // The prefix separates savers in one SaveData: prefix "door" gives key "doorposition", and
      // two savers with equal prefixes overwrite each other.
      return new System.Collections.Generic.Dictionary<string, object>
      {
        { $"{prefix}position", this }
      };
    }
  }
}
