/*
 * Drives the input components through the engine's simulated touch, mouse, key, axis and
 * accelerometer state, and checks what they raise. Each test builds its components with Make and
 * records event arguments with Heard as short strings. It then feeds input one frame at a time
 * through Touches or Mouse, so the order of those calls is the order of frames. Expected strings
 * are either the movement axes followed by the distance to two decimals, or the character input or
 * state name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.TouchPhase;

namespace Traces.Tests;

public class ControlTests : EngineTest
{
    /// <summary>
    /// Formats each heard argument so lists of strings can be compared. Movement args give their
    /// axes and then their distance, as in (30.00, 0.00, 40.00)1.00. Any argument that is neither
    /// movement nor character input is cast to character state, so any other type would throw.
    /// </summary>
    static List<string> Heard(GameEvent raised) =>
        Heard(raised, a => a is InputEventArgs i ? $"{i.MovementAxes}{i.MoveDistance:F2}" : a is CharacterInputArgs c ? $"{c.Input}" : $"{((CharacterStateArgs)a).State}");

    /// <summary>
    /// Only the vertical delta is filled from dy, so horizontal movement shows only as a change of
    /// position between frames.
    /// </summary>
    static Touch T(int id, TouchPhase phase, float x, float y, float dy = 0) =>
        new Touch { fingerId = id, phase = phase, position = new Vector2(x, y), deltaPosition = new Vector2(0, dy) };

    static Image Ui() => Make<Image>(on: new GameObject("ui", typeof(RectTransform)));

    static PointerEventData At(float x, float y) => new PointerEventData(null) { position = new Vector2(x, y) };

    /// <summary>
    /// The input is set before the frame runs, so components read it during that frame's update.
    /// </summary>
    static void Touches(params Touch[] touches)
    {
        Input.touches = touches;
        Engine.Frame();
    }

    static void Mouse(bool held, float x, float y)
    {
        Input.SetMouseButton(0, held);
        Input.mousePosition = new Vector3(x, y, 0);
        Engine.Frame();
    }

    [Fact]
    public void TouchesSteerAndSwitchTheCharacterToSurfing()
    {
        GameEvent alt = Event(), move = Event(), input = Event(), state = Event();
        List<string> moves = Heard(move), states = Heard(state);
        Make<InvisibleJoystick>(null, null, ("listened", alt), ("joystickInput", move), ("screenDistanceThreshold", 10f));
        Make<SlideSwitchInput>(null, null, ("listened", alt), ("inputEvent", input), ("minSwipeDistance", 10f));
        Make<CharacterStateManager>(null, null, ("listened", input), ("characterState", state), ("surfingUnlocked", true), ("playerObject", new GameObject()));

        // Finger 0 starts on the left half and finger 1 on the right. Next frame the left finger
        // moves by (30, 40) and the right one moves down by 30, both past the threshold of 10. So
        // one steering move and one switch to Surfing are expected.
        Touches(T(0, Began, 300, 500), T(1, Began, 1600, 500));
        Touches(T(0, Moved, 330, 540, 40), T(1, Moved, 1600, 470, -30));

        Assert.Equal(new[] { "(30.00, 0.00, 40.00)1.00" }, moves);
        Assert.Equal(new[] { "Surfing" }, states);
    }

    [Fact]
    public void KeysHoldAndSwipesSendTheirDirectionUnturnedByTheCamera()
    {
        // The camera is yawed 90 degrees and pitched 30, yet the expected directions below are not
        // turned by it.
        var cam = new GameObject("cam", typeof(Camera)) { tag = "MainCamera" };
        cam.transform.rotation = Quaternion.Euler(30, 90, 0);
        GameEvent keys = Event(), hold = Event(), swipe = Event();
        List<string> k = Heard(keys), h = Heard(hold), s = Heard(swipe);
        Make<KeyboardInput>(null, null, ("inputEvent", keys));
        Make<HoldInput>(null, null, ("inputEvent", hold));
        Make<SwipeInput>(null, null, ("inputEvent", swipe));

        // Both axes at 1 give the diagonal (0.71, 0, 0.71). The held mouse gives a forward hold,
        // and releasing 270 pixels higher gives a swipe of 270 along z. The later 2-pixel press
        // and release adds nothing to any list.
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", 1);
        Mouse(true, 100, 100);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
        Mouse(false, 100, 370);
        Mouse(true, 1500, 100);
        Mouse(false, 1502, 102);

        Assert.Equal(new[] { "(0.71, 0.00, 0.71)1.00" }, k);
        Assert.Equal(new[] { "(0.00, 0.00, 1.00)1.00" }, h);
        Assert.Equal(new[] { "(0.00, 0.00, 270.00)1.00" }, s);
    }

    [Fact]
    public void JoystickRaisesAClampedDirectionWhileHeld()
    {
        Image bg = Ui(), knob = Ui();
        bg.transform.position = new Vector3(200, 200, 0);
        bg.rectTransform.sizeDelta = new Vector2(200, 200);
        var move = Event();
        var heard = Heard(move);
        var stick = Make<Joystick>(null, null, ("inputEvent", move), ("joystickBg", bg), ("joystickKnob", knob), ("rayBlocker", Ui()), ("sizeOfHandle", 4f));

        // After two frames the knob is expected at (25, 25), and each held frame raises (0.5, 0,
        // 0.5). The far drag to the right turns the direction to (0.99, 0, 0.11), and nothing more
        // is heard after release.
        stick.OnPointerDown(At(150, 350));
        Frames(2);
        Assert.Equal(new Vector2(25, 25), knob.rectTransform.anchoredPosition);
        stick.OnDrag(At(550, 350));
        Engine.Frame();
        stick.OnPointerUp(null);
        Engine.Frame();

        Assert.Equal(new[] { "(0.50, 0.00, 0.50)1.00", "(0.50, 0.00, 0.50)1.00", "(0.99, 0.00, 0.11)1.00" }, heard);
    }

    [Fact]
    public void TouchesActOnTheirHalfPastTheirThresholdsOnce()
    {
        GameEvent alt = Event(), move = Event(), input = Event();
        List<string> moves = Heard(move), inputs = Heard(input);
        Make<InvisibleJoystick>(null, null, ("listened", alt), ("joystickInput", move), ("screenDistanceThreshold", 10f));
        Make<SlideSwitchInput>(null, null, ("listened", alt), ("inputEvent", input), ("minSwipeDistance", 10f),
            ("shieldUpDebugKey", KeyCode.U), ("shieldDownDebugKey", KeyCode.D));

        // Finger 0 moves 5, under the threshold of 10, and raises nothing. Finger 1 on the right
        // goes up 30 and then down 50, giving ShieldUp and then ShieldDown. Finger 2 on the left
        // goes down 50, and (0, 0, -50) is expected twice in all.
        Touches(T(0, Began, 300, 500), T(1, Began, 1600, 500), T(2, Began, 100, 100));
        Touches(T(0, Moved, 305, 500, -5), T(1, Moved, 1600, 530, 30), T(2, Moved, 100, 50, -50));
        Touches(T(0, Ended, 305, 500), T(1, Moved, 1600, 480, -50), T(2, Ended, 100, 50));
        // After alt is raised with true, the right-hand finger 3 moving 50 in x is expected to be
        // heard as a move of (50, 0, 0).
        alt.Raise(new BoolEventArgs(true));
        Touches(T(3, Began, 1600, 500), T(4, Began, 100, 500, -20));
        // With both debug keys held in the same frame, only one more ShieldUp is expected.
        Input.SetKey(KeyCode.U, true);
        Input.SetKey(KeyCode.D, true);
        Touches(T(3, Moved, 1650, 500));

        Assert.Equal(new[] { "(0.00, 0.00, -50.00)1.00", "(0.00, 0.00, -50.00)1.00", "(50.00, 0.00, 0.00)1.00" }, moves);
        Assert.Equal(new[] { "ShieldUp", "ShieldDown", "ShieldUp" }, inputs);
    }

    [Fact]
    public void TiltIsClampedAndShapedFromEachSource()
    {
        var range = ScriptableObject.CreateInstance<SharedRangeFloat>();
        range.Value = 0.5f;
        GameEvent tilt = Event(), tilted = Event();
        var heard = Heard(tilt);
        var input = Make<TiltInput>(null, null, ("tiltInput", tilt), ("tiltConstraint", range), ("cursorDebugTilt", true),
            ("tiltCurve", new AnimationCurve(new Keyframe(0, 0, 0, 2), new Keyframe(1, 1, 0, 0))));
        var mover = Make<TiltMovement>(null, null, ("listened", tilted));
        Make<RedirectTiltInput>(on: new GameObject("glide", typeof(GlideController)), fields: ("listened", tilted));

        // The constraint 0.5 scales the raw tilt, so 0.25 is half the range. The curve rises from
        // 0 with slope 2 to a flat 1, mapping 0.5 to 0.75. An acceleration of -2 is clamped to -1.
        // The axis value -0.1 is -0.2 of the range and maps to -0.36.
        SystemInfo.supportsAccelerometer = true;
        Input.acceleration = new Vector3(0.25f, 0, 0);
        Engine.Frame();
        Input.acceleration = new Vector3(-2, 0, 0);
        Engine.Frame();
        SystemInfo.supportsAccelerometer = false;
        // Without an accelerometer the cursor is read: x = 1200 gives the same 0.75, and a cursor
        // past the left edge gives zero.
        Input.mousePosition = new Vector3(1200, 500, 0);
        Engine.Frame();
        Input.mousePosition = new Vector3(-5, 500, 0);
        Engine.Frame();
        Engine.Set(input, "cursorDebugTilt", false);
        Input.SetAxis("Horizontal", -0.1f);
        Engine.Frame();
        // Raising tilted with 50 is expected to move the TiltMovement object to x = 0.5 and to log
        // 50 from the redirect on the glide object.
        tilted.Raise(new TiltInputArgs(50));

        Assert.Equal(new[] { "(0.75, 0.00, 0.00)0.75", "(-1.00, 0.00, 0.00)1.00", "(0.75, 0.00, 0.00)0.75", "(0.00, 0.00, 0.00)0.00", "(-0.36, 0.00, 0.00)0.36" }, heard);
        Assert.Equal(0.5f, mover.transform.position.x, 4);
        Assert.Equal(new[] { "50" }, Logs);
    }

    [Fact]
    public void OnlyAStillPressAndReleaseOnTheRightRaisesWreck()
    {
        var input = Event();
        var heard = Heard(input);
        Make<TapInput>(null, null, ("inputEvent", input), ("maxDistance", 10f));

        // Each pass presses at y = 500 and releases at (x, y). Only the right-hand release 5
        // pixels away, under maxDistance 10, counts as a tap. A release 100 pixels away, or one on
        // the left half, raises nothing.
        foreach (var (x, y) in new[] { (1500f, 505f), (1500f, 600f), (500f, 500f) })
        {
            Mouse(true, x, 500);
            Mouse(false, x, y);
            Engine.Frame();
        }

        Assert.Equal(new[] { "Wreck" }, heard);
    }
}
