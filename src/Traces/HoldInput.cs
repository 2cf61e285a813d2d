using UnityEngine;

namespace Traces
{
  /// <summary>
  /// An input class that moves forward along the camera view while the mouse button is held
  /// </summary>
  public class HoldInput : InputProvider
  {
    private Vector3 direction = Vector3.zero;
    private bool hasNewKey = false;

    protected override bool inputChanged
    {
      get { return hasNewKey; }
    }

    protected void Update()
    {
      hasNewKey = Input.GetMouseButton(0);
      // Only presses on the left half of the screen drive movement. hasNewKey is still refreshed
      // every frame.
      if(Input.mousePosition.x < Screen.width * 0.5f)
      {
        base.Update();
      }
    }

    protected override InputEventArgs evaluateAxes()
    {
      // Plain forward, as keyboard and joystick send it: CharacterMovement turns it by the camera.
      direction = Vector3.forward;
      hasNewKey = false;
      return new InputEventArgs(direction , 1);
    }
  }
}
