using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Key = Traces.CharacterStateManager.Input;

namespace Traces.Tests
{
    public class ShieldRideTests : EngineTest
    {
        GameEvent input = Event(), state = Event(), steer = Event();
        GameObject player;
        Rigidbody body;
        Transform pivot, shield, feet, glide;
        Animator animator;
        AnimStateController anim;
        PhysicMaterial mat = new PhysicMaterial();
        AnimationCurve drag = new AnimationCurve(new Keyframe(0, 0.2f));
        SurfController surf;
        SlideController slide;
        SurfSlideSwapper swapper;

        Transform Child(string name)
        {
            var child = new GameObject(name).transform;
            child.parent = player.transform;
            return child;
        }

        void Rig()
        {
            var floor = new GameObject("floor").AddComponent<BoxCollider>();
            floor.size = new Vector3(100, 1, 100);
            floor.transform.position = new Vector3(0, -0.5f, 0);
            player = new GameObject("player", typeof(Rigidbody), typeof(CapsuleCollider), typeof(Animator));
            player.SetActive(false);
            player.transform.position = Vector3.up;
            (body, animator) = (player.GetComponent<Rigidbody>(), player.GetComponent<Animator>());
            body.useGravity = false;
            (pivot, shield, feet, glide) = (Child("pivot"), Child("shield"), Child("feet"), Child("glide"));
            Make<CharacterIsGrounded>(null, player, ("listened", state), ("inputEvent", input), ("rayPosition", player.transform), ("surfMask", (LayerMask)(-1)),
                ("walkMask", (LayerMask)(-1)), ("groundedDistanceThreshold", 1.2f), ("airborneDistanceThreshold", 1.5f), ("minVelocityDie", -1f), ("rayRange", 5f));
            anim = Make<AnimStateController>(null, player, ("listened", state), ("springFollowPoint", pivot), ("glideController", glide), ("leftFootLook", feet), ("rightFootLook", feet),
                ("leftFootSurf", feet), ("rightFootSurf", feet), ("lookPos", feet));
        }

        void Boards()
        {
            Rig();
            var values = ScriptableObject.CreateInstance<MovementValues>();
            (values.slopeAngleDragFactor, values.dragMultiplier) = (drag, 1);
            var boost = ScriptableObject.CreateInstance<SharedFloat>();
            surf = Make<SurfController>(null, player, ("listened", steer), ("surfValues", values), ("meshPivot", pivot), ("shieldMesh", shield), ("speedBoost", boost),
                ("baseForce", 10f), ("surfPhysicMaterial", mat));
            slide = Make<SlideController>(null, player, ("listened", steer), ("slideValues", values), ("meshPivot", pivot), ("shieldMesh", shield), ("speedBoost", boost),
                ("turnSpeed", 90f), ("slidePhysicMaterial", mat));
            surf.enabled = slide.enabled = false;
            swapper = Make<SurfSlideSwapper>(on: player);
            player.SetActive(true);
            Engine.Frame();
        }

        [Fact]
        public void ShieldDownSlidesAndSteersThenShieldUpInTheAirGlides()
        {
            Boards();
            UnityEvent enter = new UnityEvent(), exit = new UnityEvent();
            enter.AddListener(swapper.Surf);
            exit.AddListener(swapper.Walk);
            Make<CharacterStateTransition>(null, null, ("listened", state), ("targetState", CharacterState.Surfing), ("OnStateEnter", enter), ("OnStateExit", exit));
            Make<CharacterStateManager>(null, null, ("listened", input), ("characterState", state), ("surfingUnlocked", true), ("glidingUnlocked", true), ("playerObject", player));
            Engine.Frame();
            input.Raise(new CharacterInputArgs(Key.ShieldDown));
            input.Raise(new CharacterInputArgs(Key.ShieldUp));
            steer.Raise(new InputEventArgs(Vector3.right, 1));
            Frames(5);
            Assert.True(slide.enabled && !surf.enabled && shield.parent == pivot && player.GetComponent<Collider>().material == mat && animator.GetBool("Sliding"));
            Assert.Equal(9f, player.transform.eulerAngles.y, 3);
            Assert.Equal(1f, animator.GetFloat("SlidingSteer"));

            player.transform.position = new Vector3(0, 5, 0);
            Engine.Frame();
            input.Raise(new CharacterInputArgs(Key.ShieldUp));
            anim.SetGlidingSteering(1);
            Engine.Frame();

            Assert.True(!slide.enabled && animator.GetBool("Gliding") && pivot.localRotation == Quaternion.identity && glide.localPosition == new Vector3(-0.3f, 0, 0));
            Assert.Equal((0.5f, feet.position), (animator.GetIKPositionWeight(AvatarIKGoal.LeftFoot), animator.GetIKPosition(AvatarIKGoal.RightFoot)));
        }

        [Fact]
        public void SurfAndSlidePushClampAndTiltTheBody()
        {
            Boards();
            swapper.UnlockSurfing();
            swapper.Surf();
            Engine.Frame();
            body.velocity = new Vector3(0, 0, 50);
            Engine.Frame();
            Assert.Equal("(0.00, -0.20, 40.20)", $"{body.velocity}");
            Assert.True(surf.enabled && !slide.enabled && swapper.GetIsSurfing());

            player.transform.position = new Vector3(0, 5, 0);
            body.velocity = new Vector3(0, -5, 5);
            Frames(2);
            Assert.InRange(pivot.localRotation.eulerAngles.x, 4, 5);
            swapper.Walk();
            Assert.True(!surf.enabled && pivot.localRotation == Quaternion.identity && !swapper.GetIsSurfing() && swapper.GetIsSurfingUnlocked());

            swapper.ToggleUnlockSurfing(false);
            swapper.Surf();
            player.transform.position = Vector3.up;
            body.velocity = new Vector3(0, 0, 20);
            Frames(2);
            Assert.True(slide.enabled && !surf.enabled);
            Assert.Equal("(0.00, -0.10, 14.55)", $"{body.velocity}");
        }

        [Fact]
        public void SurfSlidingSteersTheAnimatorAndDragsUntilUnlocked()
        {
            Rig();
            var ride = Make<SurfSlidingController>(null, player, ("listened", steer), ("turnSpeed", 90f), ("baseForce", 10f), ("dragMultiplier", 1f),
                ("slopeAngleDragFactor", drag), ("surfPhysicMaterial", mat), ("shieldMesh", shield.gameObject), ("meshPivot", pivot));
            player.SetActive(true);
            Engine.Frame();
            steer.Raise(new InputEventArgs(-Vector3.right, 1));
            body.velocity = new Vector3(0, 0, 20);
            Engine.Frame();
            Assert.Equal("(0.00, -0.20, 19.20)", $"{body.velocity}");
            Assert.Equal((-1f, 358.2f), (animator.GetFloat("SurfSteerX"), (float)System.Math.Round(player.transform.eulerAngles.y, 3)));

            ride.UnlockSurfing();
            Engine.Frame();
            Assert.Equal("(-0.01, -0.40, 19.40)", $"{body.velocity}");
            Assert.True(shield.gameObject.activeSelf && player.GetComponent<Collider>().material == mat);
            ride.enabled = false;
            Assert.True(!shield.gameObject.activeSelf && player.GetComponent<Collider>().material == null);
        }

        [Fact]
        public void ShieldMovementPushesAndTurnsTheCharacterToItsVelocity()
        {
            var force = ScriptableObject.CreateInstance<SharedVector3>();
            var turn = ScriptableObject.CreateInstance<SharedFloat>();
            turn.Value = 50;
            var character = new GameObject("character").transform;
            var board = new GameObject("board");
            board.SetActive(false);
            board.transform.rotation = Quaternion.Euler(0, 90, 0);
            var rigidbody = Make<ShieldMovement>(null, board, ("listened", steer), ("turnSpeed", turn), ("character", character), ("moveForce", force)).GetComponent<Rigidbody>();
            rigidbody.useGravity = false;
            board.SetActive(true);
            Make<SurfUnlocker>(null, null, ("shieldMoveForce", force), ("surfForce", new Vector3(0, 0, 10))).Unlock();

            steer.Raise(new InputEventArgs(Vector3.right, 1));
            Frames(3);

            Assert.Equal("(0.62, 0.00, 0.00)", $"{rigidbody.velocity}");
            Assert.Equal("(1.00, 0.00, 0.00)", $"{character.forward}");
        }

        [Fact]
        public void SlideSwitchSwapsBodiesAndTheCameraFollows()
        {
            GameObject walk = new GameObject("walk", typeof(Rigidbody)), board = new GameObject("board", typeof(Rigidbody));
            walk.GetComponent<Rigidbody>().useGravity = board.GetComponent<Rigidbody>().useGravity = false;
            board.SetActive(false);
            walk.transform.position = new Vector3(1, 2, 3);
            walk.transform.rotation = Quaternion.Euler(0, 45, 0);
            var cam = Make<SmoothCamera>(null, null, ("target", walk.transform));
            cam.transform.position = new Vector3(1, 12, -7);
            Make<SlideSwitch>(null, null, ("listened", state), ("slideGameObject", board), ("walkGameObject", walk), ("cameraScript", cam));
            Engine.Frame();

            state.Raise(new CharacterStateArgs(CharacterState.Surfing));
            Engine.Frame();
            Assert.True(board.activeSelf && !walk.activeSelf && board.transform.rotation == walk.transform.rotation);
            Assert.Equal(("(1.00, 2.50, 3.00)", 12.05f), ($"{board.transform.position}", cam.transform.position.y));

            board.transform.position = new Vector3(11, 2.5f, 3);
            state.Raise(new CharacterStateArgs(CharacterState.Falling));
            Engine.Frame();
            Assert.True(!board.activeSelf && walk.transform.rotation == Quaternion.identity);
            Assert.Equal(("(11.00, 3.00, 3.00)", 2f), ($"{walk.transform.position}", cam.transform.position.x));
        }
    }
}
