namespace Traces
{
    /// <summary>
    /// Told by its ObjectPool when its object is spawned and when it is recycled.
    /// </summary>
    public interface ISpawnRecycleHandler
    {
        void OnSpawn();
        void OnRecycle();
    }
}
