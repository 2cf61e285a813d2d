using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class ScreenFaderBehaviour : PlayableBehaviour
{
    // Track a color that will be driven by this behaviour
    public Color color = Color.black;
}

/// <summary>
/// Fade colour for one clip. Blending caps let overlapping clips crossfade.
/// </summary>
[Serializable]
public class ScreenFaderClip : PlayableAsset, ITimelineClipAsset
{
    public ScreenFaderBehaviour template = new ScreenFaderBehaviour();

    public ClipCaps clipCaps
    {
        get { return ClipCaps.Blending; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        // Cloned from the template per playable, so the clip asset stays unchanged.
        var playable = ScriptPlayable<ScreenFaderBehaviour>.Create(graph, template);
        return playable;
    }

    
}
