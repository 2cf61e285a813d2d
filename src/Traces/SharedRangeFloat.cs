namespace Traces
{
    /// <summary>
    /// A shared float with the range it may be set in, e.g. a slider's bounds.
    /// </summary>
    public class SharedRangeFloat : SharedFloat
    {
        public float Min;
        public float Max;
    }
}
