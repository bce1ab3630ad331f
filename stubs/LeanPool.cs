// Stand-in for the Lean Pool asset (Lean.LeanPool): plain object pooling over the engine stand-in.
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public static class LeanPool
    {
        // prefab -> its despawned (inactive) clones; clone -> the prefab it was made from
        static readonly Dictionary<GameObject, List<GameObject>> despawned = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<GameObject, GameObject> madeFrom = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

        /// <summary>Reuses a despawned clone of the prefab (placed, then activated) or makes a new one.</summary>
        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            if (prefab == null) return null;
            List<GameObject> free;
            if (despawned.TryGetValue(prefab, out free))
            {
                free.RemoveAll(clone => clone == null);   // destroyed meanwhile (scene unload)
                if (free.Count > 0)
                {
                    var clone = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                    clone.transform.position = position;
                    clone.transform.rotation = rotation;
                    clone.SetActive(true);
                    return clone;
                }
            }
            var made = (GameObject)Object.Instantiate(prefab, position, rotation);
            madeFrom[made] = prefab;
            return made;
        }

        /// <summary>Puts a pooled clone back, inactive, after delay seconds of scaled time; destroys anything else.</summary>
        public static void Despawn(GameObject clone, float delay = 0f)
        {
            if (clone == null) return;
            if (delay > 0f)
            {
                Engine.Schedule(delay, () => Despawn(clone, 0f));
                return;
            }
            GameObject prefab;
            if (!madeFrom.TryGetValue(clone, out prefab))
            {
                Object.Destroy(clone);
                return;
            }
            List<GameObject> free;
            if (!despawned.TryGetValue(prefab, out free)) despawned[prefab] = free = new List<GameObject>();
            if (free.Contains(clone)) return;   // already back in the pool
            clone.SetActive(false);
            free.Add(clone);
        }

        public static void Despawn(Component clone, float delay = 0f)
        {
            if (clone != null) Despawn(clone.gameObject, delay);
        }

        /// <summary>Stand-in only: forgets every pool.</summary>
        public static void Reset()
        {
            despawned.Clear();
            madeFrom.Clear();
        }
    }
}
