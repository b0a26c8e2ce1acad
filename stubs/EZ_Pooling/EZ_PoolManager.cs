// Stand-in for the EZ Pooling asset (EZ_Pooling.EZ_PoolManager): spawns copies of a prefab and
// reuses the copies that were despawned.
using System.Collections.Generic;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        // Despawned copies waiting for reuse, by prefab; and the prefab of each copy.
        static readonly Dictionary<Transform, Stack<Transform>> pools = new Dictionary<Transform, Stack<Transform>>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>(ReferenceEqualityComparer.Instance);

        public static Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
        {
            Stack<Transform> pool;
            if (pools.TryGetValue(prefab, out pool))
            {
                while (pool.Count > 0)
                {
                    Transform copy = pool.Pop();
                    if (copy == null)
                    {
                        prefabOf.Remove(copy);
                        continue;
                    }
                    copy.position = pos;
                    copy.rotation = rot;
                    copy.gameObject.SetActive(true);
                    return copy;
                }
            }
            ForgetDestroyed();
            Transform made = Object.Instantiate(prefab.gameObject, pos, rot).transform;
            prefabOf[made] = prefab;
            return made;
        }

        public static void Despawn(Transform copy)
        {
            if (copy == null)
                return;
            copy.gameObject.SetActive(false);
            Transform prefab;
            if (!prefabOf.TryGetValue(copy, out prefab))
                return;
            Stack<Transform> pool;
            if (!pools.TryGetValue(prefab, out pool))
                pools[prefab] = pool = new Stack<Transform>();
            if (!pool.Contains(copy))
                pool.Push(copy);
        }

        // Drops copies and prefabs that were destroyed (e.g. by a scene unload).
        static void ForgetDestroyed()
        {
            List<Transform> dead = new List<Transform>();
            foreach (Transform copy in prefabOf.Keys)
                if (copy == null)
                    dead.Add(copy);
            foreach (Transform copy in dead)
                prefabOf.Remove(copy);
            dead.Clear();
            foreach (Transform prefab in pools.Keys)
                if (prefab == null)
                    dead.Add(prefab);
            foreach (Transform prefab in dead)
                pools.Remove(prefab);
        }
    }
}
