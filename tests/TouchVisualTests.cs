/*
 * Drives the touch visuals with a simulated mouse and checks what they draw. Each test builds its
 * components through the engine harness, then feeds pointer positions one frame at a time through
 * Pointer. It asserts on the resulting transforms and enabled flags, first for the joystick's
 * ring, head and trail, then for the trail segments while held and after release.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Traces.Tests
{
    public class TouchVisualTests : EngineTest
    {
        /// <summary>
        /// Setting the position and button does nothing until a frame runs, so each call advances
        /// exactly one frame for the components to read the new input.
        /// </summary>
        static void Pointer(float x, float y, bool held)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.SetMouseButton(0, held);
            Frames(1);
        }

        [Fact]
        public void JoystickShowsRingHeadAndStretchedTrailWhileHeld()
        {
            var (ring, head, trail) = (Make<Image>("ring"), Make<Image>("head"), Make<Image>("trail"));
            trail.sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero);
            Make<JoystickDisplay>("joystick", null, ("joystickRing", ring), ("dragHead", head), ("dragTrail", trail));
            Pointer(100, 100, true);
            Pointer(100, 300, true);
            Assert.True(ring.enabled && head.enabled && ring.transform.position == new Vector3(100, 100, 0) && head.transform.position == new Vector3(100, 300, 0));
            Assert.Equal((Quaternion.AngleAxis(90, Vector3.forward), Quaternion.AngleAxis(270, Vector3.forward)), (head.transform.rotation, trail.transform.rotation));
            // 3.125 matches the 200-pixel drag from (100,100) to (100,300) divided by the 64-pixel
            // sprite width.
            Assert.Equal(new Vector3(3.125f, 1, 1), trail.transform.localScale);
            Pointer(120, 100, true);
            // A 20-pixel drag gives 20 / 64, which is below one, yet the expected scale is exactly
            // one.
            Assert.Equal(Vector3.one, trail.transform.localScale);
            Pointer(120, 100, false);
            Assert.False(ring.enabled || head.enabled || trail.enabled);
        }

        [Fact]
        public void TrailSegmentsFollowTheHeldPointerAndShrinkAlongTheFadeOnRelease()
        {
            var piece = new GameObject("piece");
            piece.AddComponent<Image>();
            var linear = new AnimationCurve(new Keyframe(0, 1, -1, -1), new Keyframe(1, 0, -1, -1));
            var trail = Make<UITrailRenderer>("trail", null, ("trailPiece", piece), ("trailShape", linear), ("trailFadeShape", linear));
            Frames(1);
            var segments = Enumerable.Range(0, 5).Select(i => trail.transform.GetChild(i)).ToArray();
            // The five segments sample the linear shape curve from 1 downward in steps of 0.2.
            Assert.Equal(new[] { 1f, 0.8f, 0.6f, 0.4f, 0.2f }, segments.Select(s => s.localScale.x), new FloatComparer());

            Pointer(100, 0, true);
            Pointer(200, 0, true);
            Assert.Equal(new[] { 130f, 108.4f, 102.184f }, segments.Take(3).Select(s => s.position.x), new FloatComparer());
            Pointer(200, 0, false);
            Frames(25);
            // Twenty-five frames after release, each segment sits at half its held scale.
            Assert.Equal(new[] { 0.5f, 0.4f, 0.3f, 0.2f, 0.1f }, segments.Select(s => s.localScale.x), new FloatComparer());
        }

        class FloatComparer : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float a, float b) => System.Math.Abs(a - b) < 1e-3f;
            /// <summary>
            /// Returning the same hash for every value makes hash-based comparisons fall through to
            /// Equals, where the 0.001 tolerance applies.
            /// </summary>
            public int GetHashCode(float f) => 0;
        }
    }
}
