/*
 * Holds saved state as a serializable list of name and JSON-text pairs; SetProperty removes any
 * entry with the same name first, so it leaves one entry per name.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Traces.SaveSystem
{
  [Serializable]
  public class SaveData
  {
    [SerializeField] private System.Collections.Generic.List<Property> savedData;

    public SaveData()
    {
      savedData = new System.Collections.Generic.List<Property>();
    }
    public string GetProperty(string name)
    {
      // Returns null when no entry has this name.
      var matchingValues = savedData.Where((property) => property.Name == name);
      return matchingValues.FirstOrDefault()?.Values;
    }
    public void SetProperty(string name, string json)
    {
      // Replacing an entry moves it to the end of the list.
      savedData.RemoveAll(property => property.Name == name);
      savedData.Add(new Property(name, json));
    }
    /// <summary>
    /// Stores the JsonUtility serialization of target's serializable fields under name.
    /// </summary>
    public void SetProperty(string name, object target)
    {
      SetProperty(name, JsonUtility.ToJson(target));
    }
    public void ApplyProperty(string propertyName, object target)
    {
      var savedProperty = savedData.Where(property => property.Name == propertyName).FirstOrDefault();
      // A missing name leaves target untouched, and fields absent from the stored JSON also keep
      // their current values.
      if (savedProperty != null)
        JsonUtility.FromJsonOverwrite(savedProperty.Values, target);
    }

    [Serializable]
    private class Property
    {
      [SerializeField] private string name;
      [SerializeField] private string values;
      
      public Property(string name, string json)
      {
        this.name = name;
        this.values = json;
      }

      public string Name { get => name; private set => name = value; }
      public string Values { get => values; private set => values = value; }
    }
  }

}
