using UnityEngine;

namespace Traces.SaveSystem
{
  /// <summary>
  /// Serializes itself under one key; target is found again by GameObject name on load, so that
  /// name must be unique and present in the loaded scene.
  /// </summary>
  public class RigidbodySaver : SavedDataHandler
  {
    public Rigidbody target;
    [SerializeField] private string prefix;

    [SerializeField, HideInInspector] private Vector3 velocity;
    [SerializeField, HideInInspector] private Vector3 angularVelocity;
    [SerializeField, HideInInspector] private string targetID;

    protected override void OnAfterDeserialize()
    {
      // Runs after JsonUtility has overwritten targetID, so this lookup uses the saved name, not
      // the current one. A save without this key, or naming an object no longer in the scene,
      // leaves the body as it is.
      GameObject saved = GameObject.Find(targetID);
      if (saved == null) return;
      target = saved.GetComponent<Rigidbody>();
      
      target.velocity = velocity;
      target.angularVelocity = angularVelocity;
    }

    protected override void OnBeforeSerialize()
    {
      targetID = target.gameObject.name;
      
      velocity = target.velocity;
      angularVelocity = target.angularVelocity;
    }

    protected override System.Collections.Generic.IDictionary<string, object> getProperties()
    {
      return new System.Collections.Generic.Dictionary<string, object>
      {
        { $"{prefix}physics", this }
      };
    }
  }
}
