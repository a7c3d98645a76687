/*
 * Abstract base holding the limits, timing, radii around the player and layer masks shared by
 * spawner subclasses, plus their pool, player and spawned-bot list. Subclasses raise Spawned
 * through NewBotSpawned and implement ReturnInPull.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game
{
    public abstract class Spawner : MonoBehaviour
    {
        public int maxObjectCount;
        [Range(0.01f, 50f)]
        [SerializeField]
        public float spawnTime;

        [Range(10f, 300f)]
        [SerializeField]
        public float spawnMinRadius;
        [Range(10f, 1000f)]
        [SerializeField]
        public float spawnMaxRadius;
        [Range(10f, 1000f)]
        [SerializeField]
        public float spawnDestroyRadius;

        protected ObjectPoolManager pool;
        protected Transform player;
        /// <summary>
        /// Left for subclasses to create; it is null until they do.
        /// </summary>
        protected List<Bot> spawnedObjects;

        public PopupController popup;

        public LayerMask raycastMask;
        public LayerMask allowToSpawnMask;

        public event Action<Bot> Spawned;

        public void NewBotSpawned(Bot newObj)
        {
            // Skips the call when no handler is subscribed, since invoking a null event would
            // throw.
            if (Spawned != null)
            {
                Spawned(newObj);
            }
        }

        public abstract void ReturnInPull(Bot obj);
    }
}
