/*
 * Adds a Timeline track that animates a Light's colour, intensity, bounce intensity and range.
 * Each clip holds a LightControlBehaviour template whose values are set on the clip, and
 * CreatePlayable builds the clip's playable from it. Every frame, the track's mixer sums each
 * clip's values scaled by its input weight and writes the totals to the bound Light.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class LightControlBehaviour : PlayableBehaviour
{
    public Color color = Color.white;
    public float intensity = 1f;
    public float bounceIntensity = 1f;
    public float range = 10f;
}

[Serializable]
public class LightControlClip : PlayableAsset, ITimelineClipAsset
{
    /// <summary>
    /// Values edited on the clip; the clip's playable is created from this template.
    /// </summary>
    public LightControlBehaviour template = new LightControlBehaviour();

    public ClipCaps clipCaps
    {
        // Blending lets overlapping clips crossfade, which gives the mixer fractional weights.
        get { return ClipCaps.Blending; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        return ScriptPlayable<LightControlBehaviour>.Create(graph, template);
    }

    
}

public class LightControlMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        Light trackBinding = playerData as Light;
        // Nothing happens without a bound light.
        if (!trackBinding)
            return;

        // The totals start at zero, so where no clip has weight the light ends up with a clear
        // colour, zero intensity and zero range.
        Color finalColor = Color.clear;
        float finalIntensity = 0f;
        float finalBounceIntensity = 0f;
        float finalRange = 0f;

        int inputCount = playable.GetInputCount ();

        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<LightControlBehaviour> inputPlayable = (ScriptPlayable<LightControlBehaviour>)playable.GetInput(i);
            LightControlBehaviour input = inputPlayable.GetBehaviour ();

            // Each clip adds its values scaled by its weight, so a crossfade blends the two.
            finalColor += input.color * inputWeight;
            // Example: intensity 2 at weight 0.25 plus intensity 4 at weight 0.75 gives 0.5 + 3 =
            // 3.5.
            finalIntensity += input.intensity * inputWeight;
            finalBounceIntensity += input.bounceIntensity * inputWeight;
            finalRange += input.range * inputWeight;
        }

        trackBinding.color = finalColor;
        trackBinding.intensity = finalIntensity;
        trackBinding.bounceIntensity = finalBounceIntensity;
        trackBinding.range = finalRange;
    }
}

/// <summary>
/// Tints the track in the Timeline editor and limits it to LightControlClip clips bound to a Light.
/// </summary>
[TrackColor(0.9454092f, 0.9779412f, 0.3883002f)]
[TrackClipType(typeof(LightControlClip))]
[TrackBindingType(typeof(Light))]
public class LightControlTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        // The mixer gets one input per clip on the track.
        return ScriptPlayable<LightControlMixerBehaviour>.Create(graph, inputCount);
    }
    
    public override void GatherProperties(PlayableDirector director, IPropertyCollector driver)
    {
        base.GatherProperties(director, driver);
    }
}
