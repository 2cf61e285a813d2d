/*
 * Adds a Timeline track that drives the colour of a bound UI Image. Each clip carries one colour
 * in its behaviour. Every frame, the mixer sums the clips' colours weighted by their input weights
 * and assigns the result to the Image.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

[Serializable]
public class ScreenFaderBehaviour : PlayableBehaviour
{
    // Track a color that will be driven by this behaviour
    public Color color = Color.black;
}

[Serializable]
public class ScreenFaderClip : PlayableAsset, ITimelineClipAsset
{
    public ScreenFaderBehaviour template = new ScreenFaderBehaviour();

    public ClipCaps clipCaps
    {
        // Blending lets clips overlap and crossfade between colours.
        get { return ClipCaps.Blending; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        return ScriptPlayable<ScreenFaderBehaviour>.Create(graph, template);
    }

    
}

public class ScreenFaderMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        Image trackBinding = playerData as Image;
        // Nothing happens without a bound image.
        if (!trackBinding)
            return;

        // Starts from Color.clear, so with no weighted clip the image becomes fully transparent. A
        // black clip at weight 0.5 gives (0, 0, 0, 0.5).
        Color finalColor = Color.clear;

        int inputCount = playable.GetInputCount ();

        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<ScreenFaderBehaviour> inputPlayable = (ScriptPlayable<ScreenFaderBehaviour>)playable.GetInput(i);
            ScreenFaderBehaviour input = inputPlayable.GetBehaviour ();

            // Each clip adds its colour scaled by its weight, so a crossfade blends the two.
            finalColor += input.color * inputWeight;
        }

        trackBinding.color = finalColor;
    }
}

/// <summary>
/// Editor tint; the track accepts only ScreenFaderClip clips bound to an Image.
/// </summary>
[TrackColor(0.875f, 0.5944853f, 0.1737132f)]
[TrackClipType(typeof(ScreenFaderClip))]
[TrackBindingType(typeof(Image))]
public class ScreenFaderTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<ScreenFaderMixerBehaviour>.Create(graph, inputCount);
    }
}
