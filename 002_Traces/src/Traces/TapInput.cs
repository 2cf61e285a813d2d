using UnityEngine;

namespace Traces
{
  /// <summary>
  /// Tap detection for shield and skills
  /// </summary>
  public class TapInput : MonoBehaviour
  {
    [SerializeField] private GameEvent inputEvent;
    [Tooltip("Maximum finger movement measured in pixels allowed to consider the tap as a tap and not a swipe")]
    [SerializeField] private float maxDistance;
    bool tapped;
    Vector3 tappedPosition;
    Ray ray;
    RaycastHit hit;

    // Update is called once per frame
    private void Update()
    {
      
      // The tap is judged one frame after release, comparing the release point with the current
      // pointer position.
      if (tapped)
      {
        tapped = !tapped;
        // Movement beyond maxDistance pixels since release counts as a swipe, so nothing is
        // raised.
        if((tappedPosition - Input.mousePosition).sqrMagnitude > maxDistance * maxDistance)
        {
          return;
        }
        else
        {
          // Only taps on the right half raise Wreck.
          if(Input.mousePosition.x >= Screen.width * 0.5f)
          {
            inputEvent.Raise(new CharacterInputArgs(CharacterStateManager.Input.Wreck));
          }
        }
      }

      if (Input.GetMouseButtonUp(0))
      {
        // Every release arms the check. Movement between press and release is not measured.
        tapped = true;
        tappedPosition = Input.mousePosition;
      }
    }
  }
}
