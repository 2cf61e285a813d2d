/*
 * Each physics step, reads a tilt from the accelerometer, else from the cursor when debugging,
 * else from the horizontal axis. It then shapes the value and raises it as x-axis input.
 */
using UnityEngine;

namespace Traces
{
  public class TiltInput : MonoBehaviour
  {
    [SerializeField] private GameEvent tiltInput;
    [SerializeField] private SharedRangeFloat tiltConstraint;
    [SerializeField] private AnimationCurve tiltCurve;
    [SerializeField] private bool cursorDebugTilt;

    private void FixedUpdate()
    {
      tiltAmountInput();
    }

    private void tiltAmountInput()
    {
      float tilt;
      if(SystemInfo.supportsAccelerometer)
      {
        tilt = Input.acceleration.x;
      }
      else if(cursorDebugTilt)
      {
        // Don't bother calculating if out of range
        if(Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width ||
          Input.mousePosition.y < 0 || Input.mousePosition.y > Screen.height)
        {
          tilt = 0;
        }
        else
        {
          // Maps cursor x across the screen onto -1..1.
          tilt = (((Input.mousePosition.x / Screen.width) * 2) - 1);
        }
      }
      else
      {
        tilt = Input.GetAxisRaw("Horizontal");
      }

      tilt = Mathf.Min(Mathf.Max(tilt, -tiltConstraint.Value), tiltConstraint.Value);
      // Clamping to ±limit and then dividing gives -1..1: with a limit of 0.5, a tilt of 0.3
      // becomes 0.6.
      tilt /= tiltConstraint.Value;

      // The curve is read on the magnitude and the sign is put back, so it only needs to cover
      // 0..1.
      if(tilt >= 0)
      {
        tilt = tiltCurve.Evaluate(tilt);
      }
      else
      {
        tilt = -tiltCurve.Evaluate(-tilt);
      }

      Vector3 inputDirection = new Vector3(tilt, 0, 0);
      tiltInput.Raise(new InputEventArgs(inputDirection, Mathf.Abs(tilt)));
    }
  }
}
