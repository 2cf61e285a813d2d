/*
 * Checks the sound components against the AkSoundEngine test double, which records the music
 * state, RTPC values, posted events and raw calls. One test combines music state changes, a
 * boulder that posts events when it starts rolling and when it smashes a wall, and a speed tracker
 * that feeds speed and height parameters. The others check which character states change the
 * music, and that a Smashable ignores the player but breaks silently for other bodies.
 */
using Traces;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Traces.Tests
{
    public class SoundTests : EngineTest
    {
        /// <summary>
        /// The state group that the music components set and that the assertions read.
        /// </summary>
        const string Music = "prototype_music_states";

        /// <summary>
        /// Creates a tagged, gravity-free body with a box collider and an initial velocity. The tag
        /// decides how Smashable reacts to it.
        /// </summary>
        static Rigidbody Body(string name, string tag, Vector3 at, Vector3 velocity)
        {
            var go = new GameObject(name) { tag = tag };
            go.transform.position = at;
            go.AddComponent<BoxCollider>();
            var body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.velocity = velocity;
            return body;
        }

        [Fact]
        public void SoundFollowsStatesSpeedAndTheBoulder()
        {
            var state = Event();
            Make<MusicStateEvent>("music", null, ("listened", state));
            var boulder = Body("boulder", "Boulder", new Vector3(0, 0, -3), new Vector3(0, 0, 50));
            var boulderSound = Make<SoundEventBoulder>(null, boulder.gameObject);
            var started = new UnityEvent();
            started.AddListener(boulderSound.BoulderStart);
            var wall = Make<Smashable>("wall");
            wall.gameObject.AddComponent<BoxCollider>();
            // The kinematic player sits 50 units up, well away from the wall and the boulder's
            // path.
            var player = Body("player", "Player", new Vector3(0, 50, 0), new Vector3(0, 0, 15));
            player.isKinematic = true;
            var speed = Make<SpeedTracker>("speed", null, ("playerCharacter", player));

            state.Raise(new CharacterStateArgs(CharacterState.Surfing));
            Assert.Equal("Sliding", AkSoundEngine.GetState(Music));
            started.Invoke();
            Frames(5);

            // Exactly two events are posted on the boulder object, first the start and then the
            // wall break, and the collision deactivates both the wall and the boulder.
            Assert.Equal(new[] { ("SFX_Rolling_Boulder_Start", boulder.gameObject), ("SFX_Wall_Break", boulder.gameObject) }, AkSoundEngine.Posted);
            Assert.False(wall.gameObject.activeSelf || boulder.gameObject.activeSelf);
            // 0.5 × (1 - 0.9^5) is about 0.2048. This is what five frames give when the value
            // moves 10% of the way toward 0.5 each frame. Height stays 0 while surfing.
            Assert.Equal(0.5f * (1 - Mathf.Pow(0.9f, 5)), AkSoundEngine.GetRTPC("Speed_Parameter").Value, 4);
            Assert.Equal(0f, AkSoundEngine.GetRTPC("Height_Parameter"));

            state.Raise(new CharacterStateArgs(CharacterState.Gliding));
            speed.SetCharacterIsSurfing(false);
            speed.SetCharacterIsGliding(true);
            Frames(1);
            // Gliding scales the speed value by 0.9 over one frame, and height becomes 0.05.
            Assert.Equal(0.5f * (1 - Mathf.Pow(0.9f, 5)) * 0.9f, AkSoundEngine.GetRTPC("Speed_Parameter").Value, 4);
            Assert.Equal(0.05f, AkSoundEngine.GetRTPC("Height_Parameter").Value, 4);
            Assert.Equal("Gliding", AkSoundEngine.GetState(Music));
        }

        [Fact]
        public void MusicStateChangesOnlyForItsStatesAndStance()
        {
            var state = Event();
            var music = Make<MusicStateEvent>("music", null, ("listened", state));
            Make<MusicStates>("walk").WalkState();
            Assert.Equal("Walking", AkSoundEngine.GetState(Music));
            music.Stance();
            // None of these states replaces the Stance set by music.Stance, but Walking does.
            foreach (var kept in new[] { CharacterState.Falling, CharacterState.Wrecking, CharacterState.Dying, CharacterState.Respawning })
                state.Raise(new CharacterStateArgs(kept));
            Assert.Equal("Stance", AkSoundEngine.GetState(Music));
            state.Raise(new CharacterStateArgs(CharacterState.Walking));
            Assert.Equal("Walking", AkSoundEngine.GetState(Music));

            Make<PlaySound>("button").PlaySoundFile("UI_Click");
            // Calls[^1] is the most recent raw call, here the UI click posted on the button
            // object.
            Assert.Equal("PostEvent(UI_Click, button)", AkSoundEngine.Calls[^1]);
        }

        [Fact]
        public void SmashableIgnoresThePlayerAndBreaksSilentlyOnOtherHits()
        {
            var wall = Make<Smashable>("wall");
            wall.gameObject.AddComponent<BoxCollider>();
            var player = Body("player", "Player", new Vector3(0, 0, -3), new Vector3(0, 0, 50));
            // A body tagged Player hits the wall and nothing is deactivated.
            Frames(5);
            Assert.True(wall.gameObject.activeSelf && player.gameObject.activeSelf);

            // An untagged rock hitting the wall deactivates both of them and posts no sound event.
            var rock = Body("rock", "Untagged", new Vector3(0, 0, 3), new Vector3(0, 0, -50));
            Frames(5);
            Assert.False(wall.gameObject.activeSelf || rock.gameObject.activeSelf);
            Assert.Empty(AkSoundEngine.Posted);
        }
    }
}
