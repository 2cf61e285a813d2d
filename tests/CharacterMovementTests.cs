/*
 * Tests CharacterMovement and CharacterRotationMovement on a player standing 0.4 above flat
 * ground. It covers root motion moving the Rigidbody, input that decays, turning toward
 * camera-relative input and by tilt, steep slopes and airborne bodies. The constructor faces the
 * camera to yaw 90, turns gravity off on the body and gives the Animator a fixed root-motion delta
 * of 0.01 along z. The velocityDecay curve falls from 1 to 0 within 0.05 s.
 */
using UnityEngine;
using Xunit;
using static Traces.Tests.CharacterStateTests;

namespace Traces.Tests
{
    public class CharacterMovementTests : EngineTest
    {
        private readonly GameEvent move = Event(), tilt = Event();
        private readonly Rigidbody body;

        public CharacterMovementTests()
        {
            Ground();
            var camera = new GameObject("camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.rotation = Quaternion.Euler(0, 90, 0);
            var player = Player(0.4f, Event(), Event());
            body = player.AddComponent<Rigidbody>();
            body.useGravity = false;
            player.AddComponent<Animator>().deltaPosition = new Vector3(0, 0, 0.01f);
            var movement = Make<CharacterMovement>(null, player, ("listened", move), ("groundMask", (LayerMask)256), ("rayPos", player.transform),
                ("shieldMesh", new GameObject("shield").transform), ("shieldArm", new GameObject("arm").transform), ("futurePosObject", new GameObject("future")),
                ("velocityDecay", new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.05f, 0))), ("rotationSpeedTilt", 90f));
            Make<CharacterRotationMovement>(null, player, ("listened", tilt), ("characterMovementComponent", movement));
            player.SetActive(true);
            Frames(1);
        }

        /// <summary>
        /// A signed yaw in the range -180 to 180, so a small left turn reads negative rather than
        /// close to 360.
        /// </summary>
        private float Yaw => Mathf.DeltaAngle(0, body.rotation.eulerAngles.y);

        [Fact]
        public void RootMotionMovesTheBodyUntilTheInputDecaysTurningItTowardTheCameraRelativeInputAndByTilt()
        {
            move.Raise(new InputEventArgs(Vector3.forward, 1));
            Frames(1);
            // A forward input gives a speed of 2. Four frames later the decay curve has reached 0
            // and the body has stopped, about 0.12 from where it began and turned 15 to 19 degrees
            // toward the camera's yaw of 90, with its height still 0.4.
            Assert.Equal(2f, body.velocity.magnitude, 4);
            Frames(4);
            Assert.Equal(Vector3.zero, body.velocity);
            Assert.Equal(0.12f, Vector3.Distance(new Vector3(0, 0.4f, 0), body.position), 2);
            Assert.InRange(Yaw, 15f, 19f);
            Assert.Equal(0.4f, body.position.y, 4);

            float before = Yaw;
            tilt.Raise(new InputEventArgs(Vector3.right, 1));
            Frames(2);
            // Tilting right at a rotationSpeedTilt of 90 adds 1.8 degrees over two frames.
            Assert.Equal(1.8f, Yaw - before, 3);

            // A zero tilt stops the tilt turn, so the turn from the next move input is measured on
            // its own.
            tilt.Raise(new InputEventArgs(Vector3.zero, 1));
            Frames(1);
            before = Yaw;
            move.Raise(new InputEventArgs(Vector3.forward, 1));
            Frames(1);
            Assert.True(Yaw > before + 5);
        }

        [Fact]
        public void SharpTurnsDecayFasterSteepSlopesPushDownAndAirborneBodiesKeepTheirVelocity()
        {
            move.Raise(new InputEventArgs(-Vector3.forward, 1));
            Frames(1);
            // Backward input counts as a sharp turn: the body moves 0.04 in z and stops after its
            // second frame, sooner than the four frames above.
            Assert.Equal(0.04f, body.position.z, 4);
            Frames(1);
            Assert.Equal(Vector3.zero, body.velocity);

            // With maxSlopeFactor raised to 1.5, the move input pushes down and the velocity
            // equals Physics.gravity.
            Engine.Set(body.GetComponent<CharacterMovement>(), "maxSlopeFactor", 1.5f);
            move.Raise(new InputEventArgs(Vector3.forward, 1));
            Frames(1);
            Assert.Equal(Physics.gravity, body.velocity);

            // At y = 3 the body is off the ground, and move input leaves its velocity of (1, 1, 1)
            // unchanged.
            body.position = new Vector3(0, 3, 0);
            body.velocity = Vector3.one;
            Frames(1);
            move.Raise(new InputEventArgs(Vector3.forward, 1));
            Frames(1);
            Assert.Equal(Vector3.one, body.velocity);
        }
    }
}
