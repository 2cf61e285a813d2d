/*
 * Tests timeline mixers without playing a director. mixer creates a track's mixer playable,
 * connects each clip's playable to an input and sets the input weights, and frame calls the mixer
 * behaviour's ProcessFrame with a bound object. The tests cover weighted blending for the light
 * and screen-fader tracks and one-time destination setting for the nav mesh agent track.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

namespace Traces.Tests
{
    public class TimelineTrackTests : EngineTest
    {
        /// <summary>
        /// Input i gets clip i with weight i. The weights are taken as given and need not sum to 1.
        /// </summary>
        static Playable mixer<T>(PlayableGraph graph, params (PlayableAsset clip, float weight)[] clips) where T : TrackAsset
        {
            var mixer = ScriptableObject.CreateInstance<T>().CreateTrackMixer(graph, null, clips.Length);
            for (int i = 0; i < clips.Length; i++)
            {
                graph.Connect(clips[i].clip.CreatePlayable(graph, null), 0, mixer, i);
                mixer.SetInputWeight(i, clips[i].weight);
            }
            return mixer;
        }

        /// <summary>
        /// The cast only works when T is the behaviour type that the track's mixer actually holds.
        /// </summary>
        static void frame<T>(Playable mixer, object bound) where T : PlayableBehaviour, new()
            => ((ScriptPlayable<T>)mixer).GetBehaviour().ProcessFrame(mixer, default, bound);

        [Fact]
        public void LightAndFaderTracksBlendTheirClipsByWeight()
        {
            var graph = PlayableGraph.Create();
            var dim = ScriptableObject.CreateInstance<LightControlClip>();
            dim.template.color = Color.red;
            (dim.template.intensity, dim.template.bounceIntensity, dim.template.range) = (2, 0, 4);
            var lights = mixer<LightControlTrack>(graph, (dim, 0.25f), (ScriptableObject.CreateInstance<LightControlClip>(), 0.75f));
            var light = Make<Light>();
            frame<LightControlMixerBehaviour>(lights, light);
            // Red, intensity 2, bounce 0 and range 4 at weight 0.25, plus a default clip at 0.75,
            // give (1, 0.75, 0.75), 1.25, 0.75 and 8.5. That matches a default of white, intensity
            // 1, bounce 1 and range 10; for example, range 4 × 0.25 + 10 × 0.75 = 8.5.
            Assert.Equal((new Color(1, 0.75f, 0.75f, 1), 1.25f, 0.75f, 8.5f), (light.color, light.intensity, light.bounceIntensity, light.range));

            ((ScriptPlayable<LightControlBehaviour>)lights.GetInput(0)).GetBehaviour().range = 0;
            frame<LightControlMixerBehaviour>(lights, null);
            Assert.Equal((4f, 8.5f), (dim.template.range, light.range));

            var white = ScriptableObject.CreateInstance<ScreenFaderClip>();
            white.template.color = Color.white;
            var fader = mixer<ScreenFaderTrack>(graph, (ScriptableObject.CreateInstance<ScreenFaderClip>(), 0.5f), (white, 0.25f));
            var image = Make<Image>();
            frame<ScreenFaderMixerBehaviour>(fader, image);
            // Weight 0.5 on the default clip and 0.25 on white give rgb 0.25 and alpha 0.75. That
            // fits an opaque black default: 0.5 × 1 + 0.25 × 1 = 0.75 for alpha.
            Assert.Equal(new Color(0.25f, 0.25f, 0.25f, 0.75f), image.color);
        }

        [Fact]
        public void AgentGoesToTheActiveClipsDestinationOnceWhenOnTheNavMesh()
        {
            var graph = PlayableGraph.Create();
            var director = Make<PlayableDirector>();
            graph.SetResolver(director);
            var target = new GameObject("target").transform;
            target.position = new Vector3(3, 0, 4);
            director.SetReferenceValue("spot", target);
            var other = new GameObject("fading").transform;
            other.position = Vector3.up;
            director.SetReferenceValue("fading", other);
            var go = ScriptableObject.CreateInstance<NavMeshAgentControlClip>();
            var fading = ScriptableObject.CreateInstance<NavMeshAgentControlClip>();
            (go.destination.exposedName, fading.destination.exposedName) = ("spot", "fading");
            var agents = mixer<NavMeshAgentControlTrack>(graph, (go, 0.75f), (fading, 0.5f));
            var agent = Make<NavMeshAgent>();

            // Off the nav mesh the first frame leaves the destination at zero. On the nav mesh the
            // spot target (3, 0, 4) is set, and moving the target later changes nothing, so the
            // destination is applied only once. The clip template's destinationSet stays false.
            frame<NavMeshAgentControlMixerBehaviour>(agents, agent);
            agent.isOnNavMesh = true;
            Assert.Equal(Vector3.zero, agent.destination);
            frame<NavMeshAgentControlMixerBehaviour>(agents, agent);
            Assert.Equal(target.position, agent.destination);
            target.position = Vector3.one;
            frame<NavMeshAgentControlMixerBehaviour>(agents, agent);
            Assert.Equal(new Vector3(3, 0, 4), agent.destination);
            Assert.False(go.template.destinationSet);
            Assert.Empty(Logs);
        }
    }
}
