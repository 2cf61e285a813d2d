/*
 * Checks that the settings menu loads, applies and saves volume, tilt sensitivity, control scheme
 * and locale. It also covers small UI helpers: the sound pauser, object toggler, joystick display
 * switcher and debug unlock. The menu helper builds the controller with four sliders and a shared
 * tilt range, and records each control-scheme value it raises. It runs one frame so the
 * controller's start-up loading has happened. Persistence tests reset the engine, rerun Il8n's
 * initializer, and build the menu again from what was saved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Traces.Tests
{
    public class PreferencesTests : EngineTest
    {
        public PreferencesTests() => Locales.Write();

        public override void Dispose()
        {
            Locales.Delete();
            base.Dispose();
        }

        /// <summary>
        /// Booleans raised on the changeControls event, in order; every menu call in one test
        /// appends to this same list.
        /// </summary>
        private readonly List<bool> controls = new List<bool>();

        /// <summary>The settings menu as a run of the program loads it; the volume sliders call their
        /// setters as the inspector wires them.</summary>
        private (PreferencesController prefs, Slider[] sliders, SharedRangeFloat tilt) menu(float savedTilt = 2, bool volumeSliders = true)
        {
            var tilt = ScriptableObject.CreateInstance<SharedRangeFloat>();
            (tilt.Value, tilt.Min, tilt.Max) = (savedTilt, 1, 5);
            var changeControls = Event();
            var response = new ArgEvent();
            response.AddListener(args => controls.Add(((BoolEventArgs)args).Boolean));
            Make<EventResponder>("controls", null, ("listened", changeControls), ("response", response));
            var sliders = new Slider[4];
            for (int i = 0; i < 4; i++) (sliders[i] = new GameObject("slider " + i).AddComponent<Slider>()).maxValue = 100;
            // Without volume sliders the controller gets three null slots, so only the tilt slider
            // is wired.
            var volumes = volumeSliders ? sliders : new Slider[3];
            var prefs = Make<PreferencesController>("preferences", null, ("masterSlider", volumes[0]), ("musicSlider", volumes[1]),
                ("SFXSlider", volumes[2]), ("tiltSensitivitySlider", sliders[3]), ("tiltSensitivity", tilt), ("changeControls", changeControls));
            sliders[0].onValueChanged.AddListener(prefs.SetMasterVolume);
            sliders[1].onValueChanged.AddListener(prefs.SetMusicVolume);
            sliders[2].onValueChanged.AddListener(prefs.SetSfxVolume);
            Frames(1);
            return (prefs, sliders, tilt);
        }

        [Fact]
        public void SettingsAreKeptBetweenRuns()
        {
            var (prefs, sliders, tilt) = menu();
            // With nothing saved, volumes start at 100 and the tilt slider takes the 1 to 5 range
            // with the value 2. The default control scheme false is raised, and the locale is
            // en-GB.
            Assert.Equal(new[] { 100f, 100, 100, 2 }, Array.ConvertAll(sliders, s => s.value));
            Assert.Equal((1f, 5f), (sliders[3].minValue, sliders[3].maxValue));
            Assert.Equal((100f, 100f, 100f), (AkSoundEngine.GetRTPC("master_volume"), AkSoundEngine.GetRTPC("music_volume"), AkSoundEngine.GetRTPC("sfx_volume")));
            Assert.Equal(new[] { false }, controls);
            Assert.Equal(("en-GB", null), (PlayerPrefs.GetString("locale"), Il8n.__("title")));

            // Setting slider values fires the wired setters. Music is left alone, so it is
            // expected to load as 100 on the next run.
            sliders[0].value = 40;
            sliders[2].value = 70;
            sliders[3].value = 3;
            prefs.SetAlternateControls(true);
            prefs.ChangeGameLocale("xx-A");
            Assert.Equal((40f, 70f, 3f), (AkSoundEngine.GetRTPC("master_volume"), AkSoundEngine.GetRTPC("sfx_volume"), tilt.Value));

            Engine.Reset();
            Locales.NewRun();
            controls.Clear();
            (_, sliders, tilt) = menu();
            Assert.Equal(new[] { 40f, 100, 70, 3 }, Array.ConvertAll(sliders, s => s.value));
            Assert.Equal((3f, true, "xx-A title"), (tilt.Value, controls[0], Il8n.__("title")));
        }

        [Fact]
        public void TiltSliderWritesBackOnlyWhatIsSetAfterStart()
        {
            var (_, sliders, tilt) = menu(9, volumeSliders: false);
            // A saved tilt of 9 lies past the maximum of 5. The slider shows 5, but the tilt value
            // and the saved pref stay 9 until the slider is moved, which then writes 4 to both.
            Assert.Equal((5f, 9f, 9f, false), (sliders[3].value, tilt.Value, PlayerPrefs.GetFloat("tilt_sens"), controls[0]));
            sliders[3].value = 4;
            Assert.Equal((4f, 4f), (tilt.Value, PlayerPrefs.GetFloat("tilt_sens")));
        }

        [Fact]
        public void PauseSwitchesTheSoundState()
        {
            var pause = Event();
            var pauser = Make<SoundPauser>("pauser", null, ("listened", pause));
            // Pausing and resuming switch the player_state sound state, and post the pause and
            // resume sounds on the pauser's object.
            pause.Raise(new BoolEventArgs(true));
            Assert.Equal("GameMenu", AkSoundEngine.GetState("player_state"));
            pause.Raise(new BoolEventArgs(false));
            Assert.Equal("InGame", AkSoundEngine.GetState("player_state"));
            Assert.Equal(new[] { ("UI_Pause", pauser.gameObject), ("UI_Resume", pauser.gameObject) }, AkSoundEngine.Posted);
        }

        [Fact]
        public void TogglerAndJoystickSwitcherFlipWhatTheyHold()
        {
            GameObject on = new GameObject("on"), off = new GameObject("off");
            off.SetActive(false);
            // Toggle flips each listed object's active state, so the active one turns off and the
            // inactive one turns on.
            Make<Toggler>("toggler", null, ("objList", new List<GameObject> { on, off })).Toggle();
            Assert.Equal((false, true), (on.activeSelf, off.activeSelf));

            Image image(string name) => new GameObject(name).AddComponent<Image>();
            var display = Make<JoystickDisplay>("display", null, ("joystickRing", image("ring")), ("dragHead", image("head")), ("dragTrail", image("trail")));
            display.Press();
            var hud = new GameObject("hud");
            var switcher = Make<JoystickDisplaySwitcher>(null, new GameObject("switcher"), ("joystickDisplay", display));
            switcher.transform.SetParent(hud.transform);
            // Once the switcher exists, the pressed display is expected to stay enabled with its
            // ring hidden.
            Assert.Equal((true, false), (display.enabled, display.joystickRing.enabled));
            display.Press();
            // Switching disables the display and hides its head, and switching again enables it.
            switcher.Switch();
            Assert.Equal((false, false), (display.enabled, display.dragHead.enabled));
            switcher.Switch();
            Assert.True(display.enabled);
            display.Press();
            var hider = Make<Toggler>("hider", null, ("objList", new List<GameObject> { hud }));
            // Hiding the switcher's parent hud through a Toggler disables the display and hides
            // its trail; showing the hud enables it again.
            hider.Toggle();
            Assert.Equal((false, false), (display.enabled, display.dragTrail.enabled));
            hider.Toggle();
            Assert.True(display.enabled);
        }

        [Fact]
        public void DebugToolsOpenAfterThreeActivationsEachWithinASecond()
        {
            GameObject tools = new GameObject("tools"), rig = new GameObject("rig"), joystick = new GameObject("joystick");
            tools.SetActive(false);
            joystick.SetActive(false);
            var rotation = Make<CharacterRotationMovement>("player", null, ("listened", Event()));
            var unlock = Make<DebugUnlock>("unlock", null, ("debugTools", tools), ("holdInputRig", rig), ("playerCharacter", rotation.gameObject), ("joystick", joystick));
            Frames(1);
            // After start the joystick is active and the hold rig and rotation are off;
            // ToggleControls(false) flips all three.
            Assert.Equal((true, false, false), (joystick.activeSelf, rig.activeSelf, rotation.enabled));
            unlock.ToggleControls(false);
            Assert.Equal((false, true, true), (joystick.activeSelf, rig.activeSelf, rotation.enabled));

            // The gaps are counted in 0.02 s frames: 0.6 s, 1.2 s, 0.8 s and 0.8 s. The 1.2 s gap
            // restarts the count, so three activations are reached only on the fifth call. That
            // call opens the tools, and ToggleActive(false) closes them.
            foreach (int gap in new[] { 30, 60, 40, 40 })
            {
                unlock.ToggleActive(true);
                Assert.False(tools.activeSelf);
                Frames(gap);
            }
            unlock.ToggleActive(true);
            Assert.True(tools.activeSelf);
            unlock.ToggleActive(false);
            Assert.False(tools.activeSelf);
        }
    }
}
