using VallaTra.Data;
using VallaTra.Skills;
using VallaTra.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Game
{
    /// <summary>
    /// Spawns a single consort when the player has none and spawns nothing otherwise, rebuilding
    /// its rules whenever characters change.
    /// </summary>
    public class LevelDependentSpawner : Spawner
    {
        /// <summary>
        /// Not serialized; filled only by ChangeBots in Start.
        /// </summary>
        protected string[] botNames;

        private SkillData skillData;
        [SerializeField]
        private string consortName;

        private float spawnDestroyRadiusSquare;

        private void Awake()
        {
            pool = ObjectPoolManager.Instance;
            player = GameObject.FindGameObjectWithTag("Player").transform;
            spawnDestroyRadiusSquare = spawnDestroyRadius * spawnDestroyRadius;
            spawnedObjects = new List<Bot>();
            // Coroutines start in Awake before Start fills botNames; the first tick is safe
            // because maxObjectCount must be above the list count before botNames is indexed.
            StartCoroutine(SpawnOneByOne());
            StartCoroutine(ReturnInPullIfFarFromPlayer());
        }

        private void Start()
        {
            skillData = Singleton<GameData>.Instance.skillData;
            skillData.characters.Added += ChangeBots;
            skillData.characters.Removed += ChangeBots;
            // Called once so the rules are set before any character change event.
            ChangeBots();
        }

        /// <summary>
        /// Awake and Start begin the coroutines and the handlers the first time; an enable after a
        /// disable begins them again.
        /// </summary>
        private void OnEnable()
        {
            if (skillData == null) return;
            skillData.characters.Added += ChangeBots;
            skillData.characters.Removed += ChangeBots;
            StartCoroutine(SpawnOneByOne());
            StartCoroutine(ReturnInPullIfFarFromPlayer());
        }

        private void OnDisable()
        {
            skillData.characters.Added -= ChangeBots;
            skillData.characters.Removed -= ChangeBots;
            StopAllCoroutines();
        }

        private void ChangeBots()
        {
            // With a consort already present the limit drops to 0; existing bots are not released
            // by this, only no new ones spawn.
            if (skillData.HasNoCosort)
            {
                botNames = new string[] { consortName };
                maxObjectCount = 1;
            }else
            {
                botNames = new string[] { };
                maxObjectCount = 0;
            }
        }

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
                    if ((spawnedObjects[i].transform.position - player.position).sqrMagnitude > spawnDestroyRadiusSquare)
                    {
                        objToRelease = spawnedObjects[i];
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
        /// Drops a bot from tracking without pooling it, so it stops counting toward maxObjectCount
        /// and is never released by distance.
        /// </summary>
        public void RemoveFromSpawner(Bot obj)
        {
            if (spawnedObjects.Contains(obj))
            {
                spawnedObjects.Remove(obj);
            }
        }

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

        /// <summary>
        /// Returnes gameobject of newly spawned parrot
        /// </summary>
        public GameObject Spawn(Vector3 position, string name)
        {
            // get obj from pool and add to spawned objects
            GameObject botObject = ObjectPoolManager.Instance.Acquire(name, position, Quaternion.identity);
            Bot obj = botObject.GetComponent<Bot>();
            spawnedObjects.Add(obj);

            if (obj.GetComponent<NavMeshAgent>() != null)
            {
                obj.GetComponent<NavMeshAgent>().Warp(position);
            }

            obj.spawner = this;
            return botObject;
        }

        /// <summary>
        /// Same as Spawn(Vector3, string) but the bot is not tracked, so it neither counts toward
        /// the limit nor returns to the pool by distance.
        /// </summary>
        public GameObject SpawnBaby(Vector3 position, string name)
        {

            GameObject botObject = ObjectPoolManager.Instance.Acquire(name, position, Quaternion.identity);
            Bot obj = botObject.GetComponent<Bot>();
            if (obj.GetComponent<NavMeshAgent>() != null)
            {
                obj.GetComponent<NavMeshAgent>().Warp(position);
            }

            obj.spawner = this;
            return botObject;
        }

        /// <summary>
        /// Spawn random obj
        /// </summary>
        private void Spawn(string movingObjName)
        {
            // try to find position for spawn, skip if not reached
            Vector3? pos = FindPositionForSpawn(movingObjName);
            if (pos == null)
            {
                return;
            }

            // get obj from pool and add to spawned objects
            Bot obj = ObjectPoolManager.Instance.Acquire(movingObjName, pos.Value, Quaternion.identity).
                GetComponent<Bot>();
            spawnedObjects.Add(obj);
            NewBotSpawned(obj);

            // change position
            obj.transform.position = pos.Value;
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
            // Up to 50 random points; returns null if none lands on an allowed layer.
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
                Physics.Raycast(new Ray(start, -Vector3.up), out hit, 1500, raycastMask);
                // Bit test of the hit collider's layer against allowToSpawnMask; a hit on a
                // disallowed layer counts as a miss.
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
