/*
 * Reads the raw horizontal and vertical axes each frame as x and z, and lets the base class raise
 * them while any of those keys is held.
 */
using UnityEngine;

namespace Traces
{
  /// <summary>
  /// An input class to use for keyboard controls
  /// </summary>
  public class KeyboardInput : InputProvider
  {
    private Transform mainCamera;
    private Vector3 direction = Vector3.zero;
    private float timeSinceMoveStart;
    private float timeSinceRotationStart;
    private bool hasNewKey = false;

    protected override bool inputChanged
    {
      get { return hasNewKey; }
    }

    protected void Start()
    {
      mainCamera = Camera.main.transform;
    }

    protected void Update()
    {
      direction = Vector3.zero;
      direction.x += Input.GetAxisRaw("Horizontal");
      direction.z += Input.GetAxisRaw("Vertical");
      hasNewKey = (direction != Vector3.zero);
      base.Update();
    }

    protected override InputEventArgs evaluateAxes()
    {
      direction.y = 0;
      hasNewKey = false;
      // Normalizing keeps diagonals at length 1: (1, 0, 1) becomes about (0.71, 0, 0.71).
      return new InputEventArgs(direction.normalized, 1);
    }
  }
}
