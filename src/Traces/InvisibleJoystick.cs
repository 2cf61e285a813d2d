/*
 * Turns screen touches into movement input with no control drawn on screen. Each finger is tracked
 * from first contact until it lifts, keeping its start and current points. On every later frame,
 * the release included, the offset from start to current is raised as an x/z vector. This happens
 * only for touches begun on the active half and only once the offset exceeds the threshold. A bool
 * event chooses the active half.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Traces
{
/// <summary>
/// Joystick that movement controls. It works invisibly on the screen and doesn't need a constant touch.
/// </summary>

  public class InvisibleJoystick : EventListener<BoolEventArgs>
  {
    [SerializeField] private GameEvent joystickInput;
    [Tooltip("At what point of the screen should it start detecting touches. 1 = whole screen")]
    [SerializeField] private float screenDistanceThreshold;
    private int touchCount;
    private Touch[] touches;

    private InputEventArgs inputArgs = new InputEventArgs(Vector3.zero, 1);
    private Dictionary<int, TrackedTouch> trackedTouches = new Dictionary<int, TrackedTouch>();
    private bool alternateControls;

    private void Update()
    {
      GetTouchInfo();
    }

    private void GetTouchInfo()
    {
      touches = Input.touches;
      touchCount = Input.touchCount;

      for(int i = 0; i < touches.Length; i++)
      {
        Touch touch = touches[i];
        
        if(touch.phase == TouchPhase.Began)
        {
          TrackedTouch trackedTouchStart = new TrackedTouch
          {
            startPosition = touch.position,
            currentPosition = touch.position,
            deltaHeight = touch.deltaPosition.y

          };

          // A repeated Began for the same finger keeps the first entry.
          if(!trackedTouches.ContainsKey(touch.fingerId))
          {
            trackedTouches.Add(touch.fingerId, trackedTouchStart);
          }
        }
        else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
          TrackedTouch trackedTouchEnd;
          if(trackedTouches.TryGetValue(touch.fingerId, out trackedTouchEnd))
          {
            RaiseInputEvent(trackedTouchEnd);
          }
          trackedTouches.Remove(touch.fingerId);
        }
        else
        {
          TrackedTouch trackedTouchMoved;
          if(trackedTouches.TryGetValue(touch.fingerId, out trackedTouchMoved))
          {
            // TrackedTouch is a class, so these writes update the dictionary's entry in place.
            trackedTouchMoved.currentPosition = touch.position;
            trackedTouchMoved.deltaHeight = touch.deltaPosition.y;

            RaiseInputEvent(trackedTouchMoved);
          }
        }
      }
    }

    private void RaiseInputEvent(TrackedTouch touch)
    {
      // && binds before ||, so the left half is used normally and the right half with alternate
      // controls; a touch starting exactly at the centre counts for neither.
      if(touch.startPosition.x < Screen.width * 0.5 && !alternateControls || touch.startPosition.x > Screen.width * 0.5 && alternateControls)
      {
        Vector2 delta = touch.currentPosition - touch.startPosition;
        Vector3 movementVector = new Vector3(delta.x, 0, delta.y);
        // The threshold is compared with the offset in pixels: an offset of (30, 40) has length 50
        // and passes a threshold of 40.
        if(delta.magnitude > screenDistanceThreshold)
        {
          // One args object is reused, so a listener that keeps it sees later vectors; its
          // magnitude stays 1.
          inputArgs.MovementAxes = movementVector;
          joystickInput.Raise(inputArgs);
        }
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
    }
  }
}
