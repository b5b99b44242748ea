/// <summary>
/// Counters of a least-recently-used object cache, read by CacheInfoMonitor.
/// </summary>
public class ObjectLruCachePool
{
    public int Size { get; protected set; }
    public int MaxSize { get; protected set; }
    public int HitCount { get; protected set; }
    public int PutCount { get; protected set; }
    public int MissCount { get; protected set; }
    public int CreateCount { get; protected set; }
    public int EvictionCount { get; protected set; }

    public ObjectLruCachePool(int maxSize)
    {
        MaxSize = maxSize;
    }
}
