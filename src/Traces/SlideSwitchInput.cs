/*
 * Turns vertical swipes into shield commands. Touches are tracked per finger until release. After
 * each frame's update, every tracked touch that began on the active half is checked for its
 * vertical movement in that frame. A fast enough downward or upward move raises ShieldDown or
 * ShieldUp, once per touch. A bool event swaps the active half, and two debug keys raise the same
 * commands directly.
 */
using System.Collections.Generic;
using UnityEngine;
using Traces;

namespace Traces
{
  /// <summary>
  /// Slide switch input to control shield.
  /// </summary>

  public class SlideSwitchInput : EventListener<BoolEventArgs>
  {
    [SerializeField] private GameEvent inputEvent;
    [Tooltip("Minimum vertical swipe speed required to activate/deactivate sliding measured in screen space movement per frame")]
    [SerializeField] private float minSwipeDistance;
    [SerializeField] private KeyCode shieldUpDebugKey;
    [SerializeField] private KeyCode shieldDownDebugKey;

    private Vector3 startPositionMouse0;
    private Vector3 startPositionMouse1;
    private Dictionary<int, TrackedTouch> trackedTouches = new Dictionary<int, TrackedTouch>();
    private bool alternateControls;

    // Update is called once per frame
    private void Update()
    {
      List<Touch> touches = InputHelper.GetTouches();
      for(int i = 0; i < touches.Count; i++)
      {
        Touch touch = touches[i];

        if(touch.phase == TouchPhase.Began)
        {
          TrackedTouch trackedTouchStart = new TrackedTouch
          {
            startPosition = touch.position,
            currentPosition = touch.position,
            deltaHeight = touch.deltaPosition.y,
            hasFiredEvent = false,

          };

          // A repeated Began for the same finger keeps the first entry and its fired flag.
          if(!trackedTouches.ContainsKey(touch.fingerId))
          {
            trackedTouches.Add(touch.fingerId, trackedTouchStart);
          }
        }
        else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
          trackedTouches.Remove(touch.fingerId);
        }
        else
        {
          TrackedTouch trackedTouchMoved;
          if(trackedTouches.TryGetValue(touch.fingerId, out trackedTouchMoved))
          {
            // Stationary touches land here too and report zero movement, which resets the
            // per-frame delta.
            trackedTouchMoved.currentPosition = touch.position;
            trackedTouchMoved.deltaHeight = touch.deltaPosition.y;
          }
        }
      }

      foreach(TrackedTouch trackedTouch in trackedTouches.Values)
      {
        // Normally the right half is used and with alternate controls the left, the opposite of
        // the movement joystick; a touch starting exactly at the centre counts for neither.
        if((trackedTouch.startPosition.x > Screen.width * 0.5f && !alternateControls) || (trackedTouch.startPosition.x < Screen.width * 0.5f && alternateControls))
        { 
          // Swipe down
          if(-trackedTouch.deltaHeight> minSwipeDistance && !trackedTouch.hasFiredEvent)
          {
            inputEvent.Raise(new CharacterInputArgs(CharacterStateManager.Input.ShieldDown));
            // The flag allows one command per touch until that finger lifts.
            trackedTouch.hasFiredEvent = true;
          }
          // Swipe up
          else if(trackedTouch.deltaHeight > minSwipeDistance && !trackedTouch.hasFiredEvent)
          {
            inputEvent.Raise(new CharacterInputArgs(CharacterStateManager.Input.ShieldUp));
            trackedTouch.hasFiredEvent = true;
          }
        }
      }
      // The debug keys work alongside touches; if both are pressed in one frame, only ShieldUp is
      // raised.
      if(Input.GetKeyDown(shieldUpDebugKey))
      {
        inputEvent.Raise(new CharacterInputArgs(CharacterStateManager.Input.ShieldUp));
      }
      else if(Input.GetKeyDown(shieldDownDebugKey))
      {
        inputEvent.Raise(new CharacterInputArgs(CharacterStateManager.Input.ShieldDown));
      }
    }

    protected override void onRaised(BoolEventArgs args)
    {
      alternateControls = args.Boolean;
    }

    protected class TrackedTouch
    {
      public Vector2 startPosition;
      public Vector2 currentPosition;
      public float deltaHeight;
      public bool hasFiredEvent;
    }


  }
}
