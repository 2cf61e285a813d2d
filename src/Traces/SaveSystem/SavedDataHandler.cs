/*
 * On save, OnBeforeSerialize copies live state into fields, then each object from getProperties is
 * stored as JSON under its key; on load, the JSON overwrites those objects before
 * OnAfterDeserialize applies the fields.
 */
using System.Collections.Generic;
using Traces;
using UnityEngine;

namespace Traces.SaveSystem
{
  public abstract class SavedDataHandler : EventListener<SaveSystemEventArgs>
  {
    protected override void onRaised(SaveSystemEventArgs args)
    {
      System.Action<SaveData> action = args.Saving ? save : load;

      action(args.SavedData);

    }
    private void save(SaveData data)
    {
      OnBeforeSerialize();

      // Keys should be unique across handlers, since SaveData keeps only the last value set under
      // a name.
      eachProperty((name, target) =>
      {
        data.SetProperty(name, target);
      });
    }
    private void load(SaveData data)
    {
      eachProperty((propertyName, target) =>
      {
        data.ApplyProperty(propertyName, target);
      });

      OnAfterDeserialize();
    }

    private void eachProperty(System.Action<string, object> action)
    {
      var properties = getProperties();

      foreach (var property in properties)
        action(property.Key, property.Value);
    }

    protected abstract System.Collections.Generic.IDictionary<string, object> getProperties();
    protected virtual void OnBeforeSerialize() { }
    protected virtual void OnAfterDeserialize() { }
  }
}
