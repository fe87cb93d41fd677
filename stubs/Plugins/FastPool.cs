// Stand-in for the FastPool plug-in (not on this machine): real pools over Object.Instantiate and SetActive.
// FastInstantiate takes an inactive clone of the prefab from its pool (or instantiates one); FastDestroy
// deactivates the object and keeps it, under the manager, for the next FastInstantiate of the same prefab.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public class FastPool
{
    readonly GameObject source;
    readonly Stack<GameObject> cache = new Stack<GameObject>();

    internal FastPool(GameObject source) => this.source = source;

    internal GameObject Take(Vector3 position, Quaternion rotation, Transform parent)
    {
        while (cache.Count > 0)
        {
            var pooled = cache.Pop();
            if (pooled == null) continue; // destroyed while it waited
            pooled.transform.SetParent(parent, false);
            pooled.transform.position = position;
            pooled.transform.rotation = rotation;
            pooled.SetActive(true);
            return pooled;
        }
        return Object.Instantiate(source, position, rotation, parent);
    }

    internal void Keep(GameObject used, Transform under)
    {
        used.SetActive(false);
        used.transform.SetParent(under, false);
        cache.Push(used);
    }

    /// <summary>Destroys the objects that wait in this pool.</summary>
    public void ClearCache()
    {
        foreach (var pooled in cache)
            if (pooled != null) Object.Destroy(pooled);
        cache.Clear();
    }
}

public class FastPoolManager : MonoBehaviour
{
    static FastPoolManager instance;

    static FastPoolManager() => Runtime.onReset += () => instance = null;

    /// <summary>The pools, by the instance id of their prefab's GameObject.</summary>
    public Dictionary<int, FastPool> Pools { get; } = new Dictionary<int, FastPool>();

    public static FastPoolManager Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<FastPoolManager>();
            if (instance == null)
            {
                instance = new GameObject("FastPoolManager").AddComponent<FastPoolManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null) instance = this;
    }

    internal FastPool PoolOf(GameObject prefab, bool create)
    {
        if (!Pools.TryGetValue(prefab.GetInstanceID(), out var pool) && create)
            Pools[prefab.GetInstanceID()] = pool = new FastPool(prefab);
        return pool;
    }
}

public static class FastPoolExtensions
{
    public static T FastInstantiate<T>(this T sourcePrefab, Vector3 position, Quaternion rotation, Transform parent) where T : Component =>
        FastPoolManager.Instance.PoolOf(sourcePrefab.gameObject, true).Take(position, rotation, parent).GetComponent<T>();

    /// <summary>Back into the pool of sourcePrefab; an object of no pool is destroyed.</summary>
    public static void FastDestroy<T>(this T objectToDestroy, T sourcePrefab) where T : Component
    {
        var manager = FastPoolManager.Instance;
        var pool = sourcePrefab == null ? null : manager.PoolOf(sourcePrefab.gameObject, false);
        if (pool == null) Object.Destroy(objectToDestroy.gameObject);
        else pool.Keep(objectToDestroy.gameObject, manager.transform);
    }
}
