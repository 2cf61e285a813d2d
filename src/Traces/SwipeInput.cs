using UnityEngine;

namespace Traces
{
  public class SwipeInput : InputProvider
  {
    [SerializeField] private float minSwipeLength = 5;
    [SerializeField] private float inputDistanceMultiplier = 2;
    private Vector3 startMousePosition;
    private Vector3 lastSwipeDelta;
    private float timeSinceMoveStart;
    private float timeSinceRotationStart;
    private Quaternion desiredRotation;
    private bool hasNewSwipe = false;

    protected override bool inputChanged
    {
      get { return hasNewSwipe; }
    }

    protected void Update()
    {
      if(Input.GetMouseButtonDown(0))
      {
        startMousePosition = Input.mousePosition;
      }

      // Only a swipe starting on the left half counts; the right half is TapInput's.
      if(Input.GetMouseButtonUp(0) && startMousePosition.x < Screen.width * 0.5f)
      {
        hasNewSwipe = true;
        // Only the press and release points count. The path in between is ignored.
        lastSwipeDelta = ( Input.mousePosition) - startMousePosition;
      }

      base.Update();
    }

    protected override InputEventArgs evaluateAxes()
    {
      Vector3 direction = Vector3.zero;
      float magnitude = 0;
      // Swipes shorter than minSwipeLength pixels still raise an event, but with zero direction
      // and magnitude.
      if(lastSwipeDelta.sqrMagnitude > minSwipeLength * minSwipeLength)
      {
        // The direction is sent unturned, as keyboard and joystick send it: CharacterMovement turns
        // it by the camera. Its length stays in pixels.
        direction = new Vector3(lastSwipeDelta.x, 0, lastSwipeDelta.y);

        // Swipe length is measured against half the screen height.
        float halfScreenHeight = Screen.height / 2.0f;
        float relativeSwipeLength = lastSwipeDelta.magnitude / halfScreenHeight;
        // Longer swipes give less magnitude. For example, height 1000 and a 250 swipe give 0.5;
        // with multiplier 2 that becomes 1.0. Swipes of half the height or more floor at 0.2 × 2 =
        // 0.4.
        magnitude = 1 - (relativeSwipeLength > 1? 1 : relativeSwipeLength);
        magnitude = Mathf.Clamp(magnitude, 0.2f, 1) * inputDistanceMultiplier;
      }

      hasNewSwipe = false;
      return new InputEventArgs(direction , magnitude);
    }
  }
}
