/*
 * Drives the player's riding modes by raising GameEvents and stepping frames with gravity set to
 * zero: sliding, surfing, gliding, the surf/slide swapper, the combined surf-sliding controller,
 * shield movement and the slide switch. Rig builds an inactive player with a floor, child
 * transforms, a grounded checker and an animation controller, all listening to the shared state
 * event. Boards adds disabled surf and slide controllers plus a swapper and then activates the
 * player. Assertions compare exact velocities, yaw, animator parameters and IK data, so changing
 * forces, turn speeds or the drag curve moves the expected numbers.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Key = Traces.CharacterStateManager.Input;

namespace Traces.Tests;

public class ShieldRideTests : EngineTest
{
    /// <summary>
    /// input carries key presses, state carries character state changes, and steer carries steering
    /// direction and strength. xUnit creates a fresh instance for each test, so these events are
    /// never shared between tests.
    /// </summary>
    GameEvent input = Event(), state = Event(), steer = Event();
    GameObject player;
    Rigidbody body;
    Transform pivot, shield, feet, glide;
    Animator animator;
    AnimStateController anim;
    Collider capsule;
    PhysicMaterial mat = new PhysicMaterial();
    /// <summary>
    /// A single-key curve, so it evaluates to 0.2 for any slope angle.
    /// </summary>
    AnimationCurve drag = new AnimationCurve(new Keyframe(0, 0.2f));
    SurfController surf;
    SlideController slide;
    SurfSlideSwapper swapper;

    /// <summary>
    /// Zero gravity keeps gravity out of every velocity the tests compare.
    /// </summary>
    public ShieldRideTests() => Physics.gravity = Vector3.zero;

    /// <summary>
    /// Rounded to three decimals so float noise in eulerAngles does not break exact equality, for
    /// example 358.2 after a left turn.
    /// </summary>
    float Yaw => (float)System.Math.Round(player.transform.eulerAngles.y, 3);

    Transform Child(string name)
    {
        var child = new GameObject(name).transform;
        child.parent = player.transform;
        return child;
    }

    void Rig()
    {
        // A 100 by 1 by 100 floor whose top sits at y = 0, one unit below the player's start at y
        // = 1, which is inside groundedDistanceThreshold 1.2.
        var floor = new GameObject().AddComponent<BoxCollider>();
        (floor.size, floor.transform.position) = (new Vector3(100, 1, 100), new Vector3(0, -0.5f, 0));
        player = new GameObject("player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator));
        // The player stays inactive while its parts are added, and only Boards or the test
        // reactivates it.
        player.SetActive(false);
        player.transform.position = Vector3.up;
        (body, animator, capsule) = (player.GetComponent<Rigidbody>(), player.GetComponent<Animator>(), player.GetComponent<Collider>());
        (pivot, shield, feet, glide) = (Child("pivot"), Child("shield"), Child("feet"), Child("glide"));
        // The grounded checker listens to state and sends on input. Masks of -1 select every
        // layer.
        Make<CharacterIsGrounded>(null, player, ("listened", state), ("inputEvent", input), ("rayPosition", player.transform), ("surfMask", (LayerMask)(-1)),
            ("walkMask", (LayerMask)(-1)), ("groundedDistanceThreshold", 1.2f), ("airborneDistanceThreshold", 1.5f), ("minVelocityDie", -1f), ("rayRange", 5f));
        anim = Make<AnimStateController>(null, player, ("listened", state), ("springFollowPoint", pivot), ("glideController", glide), ("leftFootLook", feet),
            ("rightFootLook", feet), ("leftFootSurf", feet), ("rightFootSurf", feet), ("lookPos", feet));
    }

    void Boards()
    {
        Rig();
        var values = ScriptableObject.CreateInstance<MovementValues>();
        (values.slopeAngleDragFactor, values.dragMultiplier) = (drag, 1);
        var boost = ScriptableObject.CreateInstance<SharedFloat>();
        (string, object)[] both = [("listened", steer), ("meshPivot", pivot), ("shieldMesh", shield), ("speedBoost", boost)];
        surf = Make<SurfController>(null, player, [.. both, ("surfValues", values), ("baseForce", 10f), ("surfPhysicMaterial", mat)]);
        slide = Make<SlideController>(null, player, [.. both, ("slideValues", values), ("turnSpeed", 90f), ("slidePhysicMaterial", mat)]);
        // Both controllers start disabled so that the swapper decides which one runs.
        surf.enabled = slide.enabled = false;
        swapper = Make<SurfSlideSwapper>(on: player);
        player.SetActive(true);
    }

    [Fact]
    public void ShieldDownSlidesAndSteersThenShieldUpInTheAirGlides()
    {
        Boards();
        swapper.Walk();
        UnityEvent enter = new UnityEvent(), exit = new UnityEvent();
        enter.AddListener(swapper.Surf);
        exit.AddListener(swapper.Walk);
        // On entering Surfing the transition calls swapper.Surf, and on leaving it calls
        // swapper.Walk, so the state manager's changes drive the swapper.
        Make<CharacterStateTransition>(null, null, ("listened", state), ("targetState", CharacterState.Surfing), ("OnStateEnter", enter), ("OnStateExit", exit));
        Make<CharacterStateManager>(null, null, ("listened", input), ("characterState", state), ("surfingUnlocked", true), ("glidingUnlocked", true), ("playerObject", player));
        Engine.Frame();
        // ShieldDown followed by ShieldUp, then a right steer at strength 1. The assertion below
        // shows the end result is the slide controller, not the surf controller.
        input.Raise(new CharacterInputArgs(Key.ShieldDown));
        input.Raise(new CharacterInputArgs(Key.ShieldUp));
        steer.Raise(new InputEventArgs(Vector3.right, 1));
        Frames(5);
        Assert.True(slide.enabled && !surf.enabled && shield.parent == pivot && capsule.material == mat && animator.GetBool("Sliding"));
        // A yaw of 9 after five frames at turnSpeed 90 is 1.8 degrees per frame. The animator's
        // SlidingSteer mirrors the steer strength of 1.
        Assert.Equal((9f, 1f), (Yaw, animator.GetFloat("SlidingSteer")));

        // Five units above the floor top is beyond airborneDistanceThreshold 1.5, so the next
        // ShieldUp leads to gliding instead of sliding.
        player.transform.position = new Vector3(0, 5, 0);
        Engine.Frame();
        input.Raise(new CharacterInputArgs(Key.ShieldUp));
        // Glide steering of 1 moves the glide child to local x = -0.3, and the feet IK gets weight
        // 0.5 at the feet target.
        anim.SetGlidingSteering(1);
        Engine.Frame();
        Assert.True(!slide.enabled && animator.GetBool("Gliding") && glide.localPosition == new Vector3(-0.3f, 0, 0));
        Assert.Equal((0.5f, feet.position), (animator.GetIKPositionWeight(AvatarIKGoal.LeftFoot), animator.GetIKPosition(AvatarIKGoal.RightFoot)));
    }

    [Fact]
    public void SurfAndSlidePushClampAndTiltTheBody()
    {
        Boards();
        swapper.UnlockSurfing();
        swapper.Surf();
        Engine.Frame();
        // One frame turns a forward speed of 50 into exactly (0, -0.2, 40.2). The string form pins
        // the comparison to two decimals.
        body.velocity = new Vector3(0, 0, 50);
        Engine.Frame();
        Assert.True(surf.enabled && !slide.enabled && swapper.GetIsSurfing() && $"{body.velocity}" == "(0.00, -0.20, 40.20)");

        (player.transform.position, body.velocity) = (new Vector3(0, 5, 0), new Vector3(0, -5, 5));
        Frames(2);
        Assert.InRange(pivot.localRotation.eulerAngles.x, 4, 5);
        swapper.Walk();
        // Walk resets the pivot tilt and clears the surfing flag but keeps surfing unlocked.
        Assert.True(!surf.enabled && pivot.localRotation == Quaternion.identity && !swapper.GetIsSurfing() && swapper.GetIsSurfingUnlocked());

        // With surfing locked again, Surf ends up running the slide controller, and a forward
        // speed of 20 becomes 14.55 after two frames.
        swapper.ToggleUnlockSurfing(false);
        swapper.Surf();
        (player.transform.position, body.velocity) = (Vector3.up, new Vector3(0, 0, 20));
        Frames(2);
        Assert.True(slide.enabled && !surf.enabled);
        Assert.Equal("(0.00, -0.10, 14.55)", $"{body.velocity}");
    }

    [Fact]
    public void SurfSlidingSteersTheAnimatorAndDragsUntilUnlocked()
    {
        Rig();
        // Uses the same flat drag curve and material, but no swapper is involved here.
        var ride = Make<SurfSlidingController>(null, player, ("listened", steer), ("turnSpeed", 90f), ("baseForce", 10f), ("dragMultiplier", 1f),
            ("slopeAngleDragFactor", drag), ("surfPhysicMaterial", mat), ("shieldMesh", shield.gameObject), ("meshPivot", pivot));
        player.SetActive(true);
        Engine.Frame();
        steer.Raise(new InputEventArgs(-Vector3.right, 1));
        body.velocity = new Vector3(0, 0, 20);
        Engine.Frame();
        // A left steer sets SurfSteerX to -1 and turns yaw to 358.2, which is 1.8 degrees left of
        // 0, while a forward speed of 20 drops to 19.2.
        Assert.Equal(("(0.00, -0.20, 19.20)", -1f, 358.2f), ($"{body.velocity}", animator.GetFloat("SurfSteerX"), Yaw));

        // After unlocking, one more frame shows the shield and puts the material on the capsule.
        // Disabling the component then hides the shield and clears the material immediately.
        ride.UnlockSurfing();
        Engine.Frame();
        Assert.True($"{body.velocity}" == "(-0.01, -0.40, 19.40)" && shield.gameObject.activeSelf && capsule.material == mat);
        ride.enabled = false;
        Assert.True(!shield.gameObject.activeSelf && capsule.material == null);
    }

    [Fact]
    public void ShieldMovementPushesAndTurnsTheCharacterToItsVelocity()
    {
        var force = ScriptableObject.CreateInstance<SharedVector3>();
        var turn = ScriptableObject.CreateInstance<SharedFloat>();
        turn.Value = 50;
        var character = new GameObject().transform;
        var board = new GameObject();
        board.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The board is yawed 90 degrees, so it faces +x. Its Rigidbody is read back from the board
        // object.
        var rb = Make<ShieldMovement>(null, board, ("listened", steer), ("turnSpeed", turn), ("character", character), ("moveForce", force)).GetComponent<Rigidbody>();
        // The unlocker writes a surf force of (0, 0, 10) into the shared moveForce that
        // ShieldMovement reads.
        Make<SurfUnlocker>(null, null, ("shieldMoveForce", force), ("surfForce", new Vector3(0, 0, 10))).Unlock();

        steer.Raise(new InputEventArgs(Vector3.right, 1));
        Frames(3);
        // After three frames of right steering the board moves at 0.62 along x, and the
        // character's forward matches that direction.
        Assert.Equal("(0.62, 0.00, 0.00)(1.00, 0.00, 0.00)", $"{rb.velocity}{character.forward}");
    }

    [Fact]
    public void SlideSwitchSwapsBodiesOnAndOffTheBoardAndTheCameraFollows()
    {
        GameObject walk = new GameObject("walk", typeof(Rigidbody)), board = new GameObject("board", typeof(Rigidbody));
        board.SetActive(false);
        (walk.transform.position, walk.transform.rotation) = (new Vector3(1, 2, 3), Quaternion.Euler(0, 45, 0));
        var cam = Make<SmoothCamera>(null, null, ("target", walk.transform));
        cam.transform.position = new Vector3(1, 12, -7);
        Make<SlideSwitch>(null, null, ("listened", state), ("slideGameObject", board), ("walkGameObject", walk), ("cameraScript", cam));
        Make<CharacterStateManager>(null, null, ("listened", input), ("characterState", state), ("surfingUnlocked", true), ("playerObject", walk));
        Engine.Frame();

        // Fall then ShieldDown puts the state manager into the state that SlideSwitch answers. The
        // board takes over with walk's rotation, placed 0.5 higher, and the camera rises from 12
        // to 12.05.
        input.Raise(new CharacterInputArgs(Key.Fall));
        input.Raise(new CharacterInputArgs(Key.ShieldDown));
        Engine.Frame();
        Assert.True(board.activeSelf && !walk.activeSelf && board.transform.rotation == walk.transform.rotation);
        Assert.Equal("(1.00, 2.50, 3.00)(1.00, 12.05, -7.00)", $"{board.transform.position}{cam.transform.position}");

        board.transform.position = new Vector3(11, 2.5f, 3);
        // A second ShieldDown swaps back. Walk takes the board's x and z, sits 0.5 higher at y =
        // 3, and has identity rotation. The camera x moves from 1 to 2, a tenth of the gap to 11.
        input.Raise(new CharacterInputArgs(Key.ShieldDown));
        Engine.Frame();
        Assert.True(!board.activeSelf && walk.activeSelf && walk.transform.rotation == Quaternion.identity);
        Assert.Equal(("(11.00, 3.00, 3.00)", 2f), ($"{walk.transform.position}", cam.transform.position.x));
    }
}
