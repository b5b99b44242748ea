/*
 * Copies an ObjectLruCachePool's size, maximum size and hit, put, miss, create and eviction
 * counters into public fields, refreshing them at most once per UpdateInterval seconds from
 * LateUpdate. The component removes itself once no pool is assigned.
 */
using UnityEngine;

public class CacheInfoMonitor : MonoBehaviour
{
    public const float UpdateInterval = 0.2f;

    public int Size;
    public int MaxSize;
    public int HitCount;
    public int PutCount;
    public int MissCount;
    public int CreateCount;
    public int EvictionCount;

    float NextCheckTime;
    public ObjectLruCachePool CachePool;

    private void LateUpdate()
    {
        // Time.time is scaled game time, so polling stops while the time scale is zero.
        if (NextCheckTime < Time.time)
        {
            NextCheckTime = Time.time + UpdateInterval;
            FetchInfo();
        }
    }
    private void FetchInfo()
    {
        if (CachePool == null)
        {
            // Destroys only this component, leaving its GameObject in place.
            Destroy(this);
            return;
        }
        Size = CachePool.Size;
        MaxSize = CachePool.MaxSize;
        HitCount = CachePool.HitCount;
        PutCount = CachePool.PutCount;
        MissCount = CachePool.MissCount;
        CreateCount = CachePool.CreateCount;
        EvictionCount = CachePool.EvictionCount;
    }
}
