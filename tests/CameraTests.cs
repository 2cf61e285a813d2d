/*
 * Checks two camera inputs. CamTilter moves a FreeLook's vertical axis as the player's height
 * changes, and WalkCameraInput feeds touch drags into Cinemachine's input axes.
 */
using Cinemachine;
using UnityEngine;
using Xunit;

namespace Traces.Tests
{
    public class CameraTests : EngineTest
    {
        [Fact]
        public void CamTilterTiltsUpDownhillDownUphillAndEasesBackWhenLevel()
        {
            var player = new GameObject("player") { transform = { position = Vector3.up * 5 } }.transform;
            var freeLook = Make<CinemachineFreeLook>("freeLook");
            freeLook.m_YAxis.Value = 0.5f;
            Make<CamTilter>("tilter", null, ("playerTransform", player), ("freeLook", freeLook));
            Frames(1);
            Assert.Equal(0.5f, freeLook.m_YAxis.Value);

            for (int i = 0; i < 20; i++) { player.position += Vector3.down * 0.1f; Frames(1); }
            // Moving downhill, the axis eases toward 0.75 and closes 2% of the gap each frame.
            // After twenty frames it sits at 0.5 + 0.25 * (1 - 0.98^20), which is about 0.583.
            // Four hundred level frames then bring it back to 0.5.
            Assert.Equal(0.5f + 0.25f * (1 - Mathf.Pow(0.98f, 20)), freeLook.m_YAxis.Value, 3);
            Frames(400);
            Assert.Equal(0.5f, freeLook.m_YAxis.Value, 3);
            for (int i = 0; i < 20; i++) { player.position += Vector3.up * 0.1f; Frames(1); }
            // Moving uphill mirrors this, easing the axis toward 0.25.
            Assert.Equal(0.5f - 0.25f * (1 - Mathf.Pow(0.98f, 20)), freeLook.m_YAxis.Value, 3);
        }

        [Fact]
        public void CinemachineReadsTheFirstRightHalfTouchOnlyWhenUnlocked()
        {
            var input = Make<WalkCameraInput>("walkCamera", null, ("TouchSensitivity_y", 5f));
            Frames(1);
            Input.touches = new[]
            {
                new Touch { position = new Vector2(100, 500), deltaPosition = new Vector2(90, 90) },
                new Touch { position = new Vector2(1500, 500), deltaPosition = new Vector2(20, -10) },
                new Touch { position = new Vector2(1700, 500), deltaPosition = new Vector2(70, 70) },
            };
            Assert.Equal((0f, 0f), (CinemachineCore.GetInputAxis("Mouse X"), CinemachineCore.GetInputAxis("Mouse Y")));

            // Before the controls are unlocked, both axes read 0 whatever touches are present.
            input.UnlockCameraControls(true);
            // Only the first touch on the right side counts. Its delta of (20, -10) gives (2, -2);
            // the y value is -10 divided by TouchSensitivity_y of 5. The touch at x = 100 and the
            // later one at x = 1700 are ignored.
            Assert.Equal((2f, -2f), (CinemachineCore.GetInputAxis("Mouse X"), CinemachineCore.GetInputAxis("Mouse Y")));
            Input.touches = new[] { new Touch { position = new Vector2(100, 500), deltaPosition = new Vector2(90, 90) } };
            Assert.Equal((0f, 0f), (CinemachineCore.GetInputAxis("Mouse X"), CinemachineCore.GetInputAxis("Mouse Y")));

            // An axis name that the input does not handle returns 0 and logs the message checked
            // on the next line.
            Assert.Equal(0f, CinemachineCore.GetInputAxis("Zoom"));
            Assert.Equal(new[] { "Input <Zoom> not recognyzed." }, Logs);
        }
    }
}
