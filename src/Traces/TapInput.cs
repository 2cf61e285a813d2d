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
    Vector3 tappedPosition;
    Ray ray;
    RaycastHit hit;

    // Update is called once per frame
    private void Update()
    {
      // The press point is kept, and the tap is judged on release against it.
      if (Input.GetMouseButtonDown(0))
      {
        tappedPosition = Input.mousePosition;
      }

      if (Input.GetMouseButtonUp(0))
      {
        // Movement beyond maxDistance pixels since the press counts as a swipe, so nothing is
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
    }
  }
}
