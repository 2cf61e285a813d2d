/*
 * Tests AnimStateController and the components around the player's animator. It covers state
 * changes setting animator bools and foot IK, steering values, the shield pickup, sounds posted
 * from animation events, and AnimationBlend easing one skeleton toward another. The constructor
 * builds an inactive player with a child body that carries the Animator. Each IK and helper target
 * sits at its own x, so an IK position that is read back shows which target was used.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static Traces.CharacterState;
using static Traces.Tests.CharacterStateTests;

namespace Traces.Tests
{
    public class CharacterAnimationTests : EngineTest
    {
        private readonly GameEvent input = Event(), state = Event();
        private readonly GameObject root, body;
        private readonly Animator animator;
        private readonly AnimStateController controller;
        private readonly Transform shield, arm, spring, glider;

        /// <summary>
        /// Makes a root object at (x, y, 0). For example, an IK position of (1, 0, 0) names the
        /// left surf foot, and (4, 0, 0) names the left glide look point.
        /// </summary>
        private static Transform At(string name, float x, float y = 0) => new GameObject(name) { transform = { position = new Vector3(x, y, 0) } }.transform;

        public CharacterAnimationTests()
        {
            (root, body, shield, arm, spring, glider) = (new GameObject("player"), new GameObject("body"), At("shield", 9), At("arm", 5), At("spring", 0), At("glider", 7));
            // The root stays inactive so that each test can add its components before any of them
            // start.
            root.SetActive(false);
            body.transform.SetParent(root.transform);
            root.AddComponent<SurfSlideSwapper>();
            animator = body.AddComponent<Animator>();
            controller = Make<AnimStateController>(null, body, ("listened", state), ("shieldMesh", shield), ("shieldArm", arm),
                ("leftFootSurf", At("surf", 1)), ("rightFootSurf", At("surf", 2)), ("lookPos", At("look", 3)), ("springFollowPoint", spring),
                ("leftFootLook", At("glide", 4)), ("rightFootLook", At("glide", 6)), ("glideController", glider));
        }

        [Fact]
        public void StatesSetTheAnimatorIkAndBoolsAndAnimationEventsPostSounds()
        {
            // With surfing unlocked, the Surfing state sets the Surfing bool. The next test leaves
            // surfing locked, and there the same state sets Sliding instead.
            root.GetComponent<SurfSlideSwapper>().UnlockSurfing();
            var setter = Make<AnimatorBoolSetter>(null, body, ("target", animator), ("boolName", "Shield"));
            UnityEvent up = new UnityEvent(), down = new UnityEvent();
            up.AddListener(() => setter.SetBool(true));
            down.AddListener(() => setter.SetBool(false));
            // The Shield bool follows the Surfing state through this transition's enter and exit
            // events.
            Make<CharacterStateTransition>(null, root, ("listened", state), ("targetState", Surfing), ("OnStateEnter", up), ("OnStateExit", down));
            body.AddComponent<PlayerLocomotionSounds>();
            Manager(root, input, state, true, false);
            root.SetActive(true);
            Frames(1);

            input.Raise(new CharacterInputArgs(CharacterStateManager.Input.ShieldDown));
            Frames(1);
            // Sending SurfingStart as a message to the body is what posts the sliding-start sound
            // on it.
            body.SendMessage("SurfingStart");
            Assert.Equal((true, false, true), (animator.GetBool("Surfing"), animator.GetBool("Walking"), animator.GetBool("Shield")));
            Assert.Equal((1f, new Vector3(1, 0, 0)), (animator.GetIKPositionWeight(AvatarIKGoal.LeftFoot), animator.GetIKPosition(AvatarIKGoal.LeftFoot)));
            Assert.Equal(new[] { ("Player_Sliding_Start", body) }, AkSoundEngine.Posted);

            // A second ShieldDown leaves surfing, which clears the Shield bool and drops the foot
            // IK weight to 0.
            input.Raise(new CharacterInputArgs(CharacterStateManager.Input.ShieldDown));
            Frames(1);
            Assert.Equal((false, true, false, 0f), (animator.GetBool("Surfing"), animator.GetBool("Walking"), animator.GetBool("Shield"), animator.GetIKPositionWeight(AvatarIKGoal.LeftFoot)));
        }

        [Fact]
        public void EachStateSetsItsOwnParametersSteeringAndTheShieldPickup()
        {
            root.SetActive(true);
            Frames(1);
            // Raises each state directly on the state event, with no manager involved, and reads
            // the seven bools in this order.
            bool[] Bools(CharacterState s)
            {
                state.Raise(new CharacterStateArgs(s));
                return new[] { "Sliding", "Surfing", "Falling", "Wreck", "Dead", "Gliding", "Walking" }.Select(animator.GetBool).ToArray();
            }

            Assert.Equal(new[] { true, false, false, false, false, false, false }, Bools(Surfing));
            Assert.Equal(new[] { false, false, true, false, false, false, false }, Bools(Falling));
            // Falling moves the shield under the arm at a fixed local offset.
            Assert.Equal((arm, new Vector3(-0.05f, -0.077f, 0.016f)), (shield.parent, shield.localPosition));
            // Wrecking sets Wreck while Falling stays on.
            Assert.Equal(new[] { false, false, true, true, false, false, false }, Bools(Wrecking));
            Assert.True(Bools(Dying)[4]);
            // Gliding clears Dead and sets Gliding.
            Assert.Equal((false, true), (Bools(Gliding)[4], animator.GetBool("Gliding")));
            Frames(1);
            Assert.Equal(0f, animator.GetIKPositionWeight(AvatarIKGoal.LeftFoot));
            controller.SetGlidingSteering(1);
            Frames(1);
            // The glide IK weight stays at 0 until steering is applied. SetGlidingSteering(1)
            // shifts the glider to a local x of -0.3 and aims the left foot at the glide point at
            // x = 4 with weight 0.5.
            Assert.Equal((-0.3f, 0.5f, new Vector3(4, 0, 0)), (glider.localPosition.x, animator.GetIKPositionWeight(AvatarIKGoal.LeftFoot), animator.GetIKPosition(AvatarIKGoal.LeftFoot)));

            spring.position = new Vector3(0, 0.5f, 0);
            controller.SetSurfSteering(0.25f);
            controller.SetSlidingSteering(-1);
            // SurfSteerX passes 0.25 through unchanged, SurfSteerY reads -0.499 with the spring
            // point raised to y = 0.5, and SlidingSteer takes the -1 as given.
            Assert.Equal((0.25f, -0.499f, -1f), (animator.GetFloat("SurfSteerX"), animator.GetFloat("SurfSteerY"), animator.GetFloat("SlidingSteer")));

            // PickUpShield stops walking and sets PickShield. Walking stays off for 50 frames
            // after the pickup clip starts and comes back on the frame after that.
            controller.PickUpShield();
            Assert.Equal((false, true), (animator.GetBool("Walking"), animator.GetBool("PickShield")));
            animator.Play("Pick up shield");
            Frames(50);
            Assert.False(animator.GetBool("Walking"));
            Frames(1);
            Assert.True(animator.GetBool("Walking"));
        }

        [Fact]
        public void BlendEasesTheTaggedTargetJointsTowardTheSourceJoints()
        {
            // Each skeleton is parent, then hip, then prop and leg under the hip. The untagged
            // prop is added first, so the leg is the hip's second child, and only the hip and the
            // leg carry the MotionMatch tag.
            Transform Skeleton(string name, Vector3 position, Quaternion rotation)
            {
                var parent = new GameObject(name).transform;
                var joint = new GameObject("hip") { tag = "MotionMatch" }.transform;
                var limb = new GameObject("leg") { tag = "MotionMatch" }.transform;
                new GameObject("prop").transform.SetParent(joint);
                joint.SetParent(parent);
                limb.SetParent(joint);
                joint.localPosition = limb.localPosition = position;
                limb.localRotation = rotation;
                return parent;
            }
            var source = Skeleton("source", Vector3.one, Quaternion.Euler(90, 0, 0));
            var target = Skeleton("target", Vector3.zero, Quaternion.identity);
            Make<AnimationBlend>("blend", null, ("sourceParent", source), ("targetParent", target)).StartBlendAnimation(0.05f);

            Frames(1);

            var (hip, leg) = (target.GetChild(0), target.GetChild(0).GetChild(1));
            // After one frame the hip has covered a tenth of the way to its source (0.1 of 1) and
            // the leg roughly a tenth of its 90 degree turn, while the leg's position has not
            // moved.
            Assert.Equal(0.1f, hip.localPosition.x, 5);
            Assert.Equal(Vector3.zero, leg.localPosition);
            Assert.InRange(Quaternion.Angle(Quaternion.identity, leg.localRotation), 8f, 10f);
            Frames(3);
            // Three more frames end the blend with an exact match.
            Assert.True(hip.localPosition == Vector3.one && leg.localRotation == Quaternion.Euler(90, 0, 0));
        }
    }
}
