// Stand-in for the Wwise sound engine's AkSoundEngine (no namespace, as in the Wwise package): plays
// nothing, keeps what it is told (posted events with their object, the state per group, RTPC values)
// for the host to read, and logs each call; all cleared on Engine.Reset.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    private static readonly List<(string eventName, GameObject gameObject)> posted = new List<(string, GameObject)>();
    private static readonly Dictionary<string, string> states = new Dictionary<string, string>();
    private static readonly Dictionary<string, float> rtpcs = new Dictionary<string, float>();
    private static readonly List<string> calls = new List<string>();
    private static uint lastPlayingId;

    /// <summary>Every event posted, in order, with the object it was posted on.</summary>
    public static IReadOnlyList<(string eventName, GameObject gameObject)> Posted => posted;
    /// <summary>One line per call, e.g. "SetState(player_state, InGame)".</summary>
    public static IReadOnlyList<string> Calls => calls;
    /// <summary>The state last set for the group, or null when none was.</summary>
    public static string GetState(string stateGroup) => states.TryGetValue(stateGroup, out var state) ? state : null;
    /// <summary>The RTPC's last value, or null when none was set.</summary>
    public static float? GetRTPC(string name) => rtpcs.TryGetValue(name, out var value) ? value : (float?)null;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init() => Engine.Resetting += () =>
    {
        posted.Clear();
        states.Clear();
        rtpcs.Clear();
        calls.Clear();
        lastPlayingId = 0;
    };

    /// <summary>Returns the new playing id.</summary>
    public static uint PostEvent(string eventName, GameObject gameObject)
    {
        calls.Add($"PostEvent({eventName}, {gameObject?.name})");
        posted.Add((eventName, gameObject));
        return ++lastPlayingId;
    }

    public static void SetState(string stateGroup, string state)
    {
        calls.Add($"SetState({stateGroup}, {state})");
        states[stateGroup] = state;
    }

    public static void SetRTPCValue(string name, float value)
    {
        calls.Add($"SetRTPCValue({name}, {value})");
        rtpcs[name] = value;
    }
}
