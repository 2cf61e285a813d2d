namespace Traces
{
    /// <summary>
    /// Walking comes first, so it is the default state.
    /// </summary>
    public enum CharacterState
    {
        Walking,
        Surfing,
        Falling,
        Gliding,
        Wrecking,
        Dying,
        Respawning
    }
}
