// Stand-in for the Pool Boss plugin: reuses despawned clones of a prefab and keeps them under its own holder.
using System.Collections.Generic;
using UnityEngine;

public static class PoolBoss
{
    private static readonly Dictionary<Transform, List<Transform>> despawned = new Dictionary<Transform, List<Transform>>();
    private static readonly Dictionary<Transform, Transform> prefabOfClone = new Dictionary<Transform, Transform>();
    private static GameObject holder;

    static PoolBoss()
    {
        Engine.Resetting += () =>
        {
            despawned.Clear();
            prefabOfClone.Clear();
            holder = null;
        };
    }

    public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
    {
        Transform clone = null;
        List<Transform> free;
        if (despawned.TryGetValue(prefab, out free))
        {
            while (free.Count > 0 && clone == null)
            {
                clone = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
        }
        if (clone == null)
        {
            clone = Object.Instantiate(prefab);
            prefabOfClone[clone] = prefab;
        }

        clone.parent = null;
        clone.position = position;
        clone.rotation = rotation;
        clone.gameObject.SetActive(true);
        return clone;
    }

    public static void Despawn(Transform t)
    {
        if (t == null)
        {
            return;
        }
        t.gameObject.SetActive(false);
        t.parent = Holder().transform;

        Transform prefab;
        if (prefabOfClone.TryGetValue(t, out prefab))
        {
            List<Transform> free;
            if (!despawned.TryGetValue(prefab, out free))
            {
                free = new List<Transform>();
                despawned[prefab] = free;
            }
            if (!free.Contains(t))
            {
                free.Add(t);
            }
        }
    }

    private static GameObject Holder()
    {
        if (holder == null)
        {
            holder = new GameObject("PoolBoss");
            Object.DontDestroyOnLoad(holder);
        }
        return holder;
    }
}
