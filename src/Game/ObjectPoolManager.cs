/*
 * Acquire and Release are linked only by the object's name: Take names each new instance after its
 * key, and Release files an object under its current name. The static Instance is whichever pool
 * woke last. A key's free list is made on its first Release, so until then every Acquire of that
 * key instantiates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game
{
    /// <summary>
    /// Reuses instances of the listed prefabs, keyed by prefab name: Acquire takes an inactive
    /// instance or makes a new one, Release deactivates an instance and keeps it for reuse.
    /// </summary>
    public class ObjectPoolManager : MonoBehaviour
    {
        public static ObjectPoolManager Instance;

        [SerializeField] private List<GameObject> prefabs = new List<GameObject>();

        private readonly Dictionary<string, List<GameObject>> pooled = new Dictionary<string, List<GameObject>>();

        private void Awake()
        {
            Instance = this;
        }

        public GameObject Acquire(string key)
        {
            return Take(key, null, Quaternion.identity);
        }

        public GameObject Acquire(string key, Vector3 position, Quaternion rotation)
        {
            return Take(key, position, rotation);
        }

        /// <summary>
        /// A null position leaves a reused object where it was released and puts a new one at the
        /// prefab's own transform.
        /// </summary>
        private GameObject Take(string key, Vector3? position, Quaternion rotation)
        {
            List<GameObject> free;
            if (pooled.TryGetValue(key, out free))
            {
                if (free.Count > 0)
                {
                    // Last in, first out: after releasing A and then B, the next Acquire returns
                    // B.
                    GameObject reused = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                    // Placed while still inactive, so OnEnable already sees the new place.
                    if (position.HasValue)
                    {
                        reused.transform.position = position.Value;
                        reused.transform.rotation = rotation;
                    }
                    reused.SetActive(true);
                    return reused;
                }
            }
            GameObject prefab = prefabs.Find(p => p.name == key);
            GameObject made = position.HasValue ? Instantiate(prefab, position.Value, rotation) : Instantiate(prefab);
            // Drops Unity's "(Clone)" suffix so that Release files the object under key.
            made.name = key;
            made.SetActive(true);
            return made;
        }

        public void Release(GameObject obj)
        {
            obj.SetActive(false);
            List<GameObject> free;
            if (!pooled.TryGetValue(obj.name, out free))
                pooled[obj.name] = free = new List<GameObject>();
            // Without this, a second Release of the same object would let two Acquires return it.
            if (!free.Contains(obj))
                free.Add(obj);
        }
    }
}
