/*
 * Adds a Timeline track that sends a bound NavMeshAgent to scene destinations. When a clip's
 * playable is built, the clip resolves an exposed Transform reference into that playable's
 * behaviour. Each frame the mixer checks the clips. Once a clip's weight passes one half, it calls
 * SetDestination with that Transform's position a single time for that clip.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.AI;

[Serializable] 
public class NavMeshAgentControlBehaviour : PlayableBehaviour
{
    public Transform destination;
    /// <summary>
    /// Marks that this clip has already issued its SetDestination, so the agent is not redirected
    /// every frame.
    /// </summary>
    public bool destinationSet;

    public override void OnPlayableCreate (Playable playable)
    {
        // Cleared whenever a playable is created, so a rebuilt graph sends the destination again.
        destinationSet = false;
    }
}

[Serializable]
public class NavMeshAgentControlClip : PlayableAsset, ITimelineClipAsset
{
    /// <summary>
    /// Scene Transform referenced from the asset; it is resolved through the graph's resolver when
    /// the playable is built.
    /// </summary>
    public ExposedReference<Transform> destination;

    [HideInInspector]
    public NavMeshAgentControlBehaviour template = new NavMeshAgentControlBehaviour();

    public ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        var playable = ScriptPlayable<NavMeshAgentControlBehaviour>.Create(graph, template);
        NavMeshAgentControlBehaviour clone = playable.GetBehaviour();
        // Stores the resolved Transform in the behaviour instance the playable uses, not in the
        // template.
        clone.destination = destination.Resolve(graph.GetResolver());
        
        return playable;
    }
}

public class NavMeshAgentControlMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        NavMeshAgent trackBinding = playerData as NavMeshAgent;
        if (!trackBinding)
            return;

        int inputCount = playable.GetInputCount ();

        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            ScriptPlayable<NavMeshAgentControlBehaviour> inputPlayable = (ScriptPlayable<NavMeshAgentControlBehaviour>)playable.GetInput(i);
            NavMeshAgentControlBehaviour input = inputPlayable.GetBehaviour ();
            
            // Acts only for a clip that is weighted more than one half, has not sent yet, and has
            // a destination.
            if (inputWeight > 0.5f && !input.destinationSet && input.destination)
            {
                // An agent that is off the NavMesh is skipped without marking the clip, so the
                // call is retried on later frames.
                if (!trackBinding.isOnNavMesh)
                {
                    continue;
                }
                trackBinding.SetDestination(input.destination.position);
                input.destinationSet = true;
            }
        }
    }
}

[TrackColor(0.855f, 0.8623f, 0.87f)]
[TrackClipType(typeof(NavMeshAgentControlClip))]
[TrackBindingType(typeof(NavMeshAgent))]
public class NavMeshAgentControlTrack : TrackAsset
{
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {
        return ScriptPlayable<NavMeshAgentControlMixerBehaviour>.Create(graph, inputCount);
    }
}
