using VallaTra.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Game
{
    /// <summary>
    /// Keeps a population of randomly chosen bots around the player, spawning one per tick while
    /// under maxObjectCount and returning far ones to the pool.
    /// </summary>
    public class BotController : Spawner
    {
        [SerializeField]
        protected string[] botNames;

        /// <summary>
        /// Cached square of spawnDestroyRadius so the distance check can use sqrMagnitude; a radius
        /// of 100 gives 10000.
        /// </summary>
        private float spawnDestroyRadiusSquare;

        private void Awake()
        {
            pool = ObjectPoolManager.Instance;
            player = GameObject.FindGameObjectWithTag("Player").transform;
            // Computed once here, so changing spawnDestroyRadius at runtime does not affect the
            // release distance.
            spawnDestroyRadiusSquare = spawnDestroyRadius * spawnDestroyRadius;
            spawnedObjects = new List<Bot>();
            // Both loops run on the same spawnTime interval, set in Awake, so spawnTime must be
            // assigned before this object wakes.
            StartCoroutine(SpawnOneByOne());
            StartCoroutine(ReturnInPullIfFarFromPlayer());
        }

        /// <summary>
        /// Releases at most one far bot per tick; with three bots out of range and spawnTime 2, the
        /// last one goes back after 6 seconds.
        /// </summary>
        private IEnumerator ReturnInPullIfFarFromPlayer()
        {
            // set every x time
            WaitForSeconds wait = new WaitForSeconds(spawnTime);

            Bot objToRelease = null;
            while (true)
            {
                yield return wait;

                // get spawned objects in array and check distance to player
                for (int i = 0; i < spawnedObjects.Count; i++)
                {
                    // A bot exactly on the radius stays; only strictly greater distances are
                    // released.
                    if ((spawnedObjects[i].transform.position - player.position).sqrMagnitude > spawnDestroyRadiusSquare)
                    {
                        objToRelease = spawnedObjects[i];
                        // Stops at the first match because releasing changes spawnedObjects during
                        // the scan.
                        break;
                    }
                }

                // if there is an object to destroy, release it
                if (objToRelease != null)
                {
                    ReturnInPull(objToRelease);
                    objToRelease = null;
                }
            }
        }

        /// <summary>
        /// Removal before Release keeps the list free of pooled objects; Release still runs when
        /// the bot is not in the list.
        /// </summary>
        public override void ReturnInPull(Bot obj)
        {
            // remove destroy and release
            if (spawnedObjects.Contains(obj))
            {
                spawnedObjects.Remove(obj);
            }

            ObjectPoolManager.Instance.Release(obj.gameObject);
        }

        private IEnumerator SpawnOneByOne()
        {
            // set every x time
            WaitForSeconds wait = new WaitForSeconds(spawnTime);

            while (true)
            {
                // if number of bots at scene less than we would want to have
                if (maxObjectCount > spawnedObjects.Count)
                {
                    // get random bot
                    string objName = botNames[UnityEngine.Random.Range(0, botNames.Length)];
                    Spawn(objName);
                }

                yield return wait;
            }
        }

        private void Spawn(string movingObjName)
        {
            // try to find position for spawn, skip if not reached
            Vector3? pos = FindPositionForSpawn(movingObjName);
            if(pos == null)
            {
                return;
            }

            // get obj from pool and add to spawned objects
            Bot obj = ObjectPoolManager.Instance.Acquire(movingObjName, pos.Value, Quaternion.identity).
                GetComponent<Bot>();
            spawnedObjects.Add(obj);
            // Subscribers get the bot before its position is set and before spawner is assigned.
            NewBotSpawned(obj);

            // change position
            obj.transform.position = pos.Value;
            // Warp moves the agent with its navmesh state; only setting the transform can leave
            // the agent at its old spot.
            if (obj.GetComponent<NavMeshAgent>() != null)
            {
                obj.GetComponent<NavMeshAgent>().Warp(pos.Value);
            }

            obj.spawner = this;
        }

        // find position for spawn on terrain surface
        private Vector3? FindPositionForSpawn(string botName)
        {
            // try in 50 times
            int iterationCount = 50;
            for (int i = 0; i < iterationCount; i++)
            {
                // set random X and Z
                Vector2 randCircle = UnityEngine.Random.insideUnitCircle * spawnMaxRadius;

                // start point high above the chosen position
                Vector3 start = new Vector3(randCircle.x, 500, randCircle.y) + player.position;

                // skip if too close
                if (Vector3.Distance(new Vector3(start.x, 0, start.z), 
                    new Vector3(player.transform.position.x, 0, player.transform.position.z)) < spawnMinRadius)
                {
                    continue;
                }

                // raycast to find terrain in that point
                RaycastHit hit = new RaycastHit();
                // raycastMask picks what the ray can hit; the layer test below then decides if
                // that surface is allowed, so a roof hit above ground rejects the point.
                Physics.Raycast(new Ray(start, -Vector3.up), out hit, 1500, raycastMask);
                if (hit.collider != null && (allowToSpawnMask.value & (1 << hit.collider.gameObject.layer)) != 0)
                {
                    return hit.point;
                }
            }

            return null;
        }

        private void OnDrawGizmosSelected()
        {
            if (player == null)
            {
                return;
            }

            Gizmos.color = new Color(1, 0, 0, 0.3f);
            Gizmos.DrawSphere(player.transform.position, spawnMaxRadius);
            Gizmos.DrawSphere(player.transform.position, spawnMinRadius);
            Gizmos.DrawSphere(player.transform.position, spawnDestroyRadius);
        }
    }
}
