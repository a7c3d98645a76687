/*
 * Spawns pooled pickups around the player and recycles them. Start builds the list and runs two
 * loops that each tick every spawnTime seconds. One picks a random key from bots and, while fewer
 * than maxCount items are live, puts an item on the ground, found by a downward raycast at a
 * random point between spawnMinRadius and spawnMaxRadius from the player. The other returns one
 * item per tick that has drifted past spawnDestroyRadius. Picked-up items come back through
 * ReturnInPull, and ObjectSpawned reports each new item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game
{

    public class ItemController : MonoBehaviour
    {
        /// <summary>
        /// Pool keys. Each must name a pooled object that has an InterractibleItem component,
        /// because Spawn reads that component.
        /// </summary>
        [SerializeField]
        public string[] bots;
        public System.Action<GameObject> ObjectSpawned;
        [SerializeField]
        private int maxCount;
        [Range(0.01f, 50)]
        public float spawnTime;
        private Transform playerTr;
        [Range(10, 300)]
        public float spawnMinRadius;
        [Range(10, 1000)]
        public float spawnMaxRadius;
        [Range(10, 1000)]
        public float spawnDestroyRadius;

        [SerializeField]
        private LayerMask mask;

        public Character player;
        public PopupController popup;

        private List<GameObject> spawnedObjects;

        private float heightOfSpawnRaycast;

        /// <summary>
        /// The squared radius lets distance checks skip a square root. It is computed once in
        /// Start, so later changes to spawnDestroyRadius are not seen.
        /// </summary>
        private float spawnDestroyRadiusSquare;

        public void Start()
        {
            spawnedObjects = new List<GameObject>();

            playerTr = player.transform;
            // Rays start 1000 units above the player's starting height; ground higher than that is
            // never hit.
            // Above the player: FindPositionForSpawn adds the player's current position.
            heightOfSpawnRaycast = 1000f;

            spawnDestroyRadiusSquare = spawnDestroyRadius * spawnDestroyRadius;

            StartCoroutine(SpawnOneByOne());
            StartCoroutine(ReturnInPullIfFarFromPlayer());
        }

        public void ReturnInPull(GameObject objToDelete)
        {
            // Released to the pool in both branches; the list is only changed when it still holds
            // the object.
            if (spawnedObjects.Contains(objToDelete))
            {
                spawnedObjects.Remove(objToDelete);

                ObjectPoolManager.Instance.Release(objToDelete);
            }
            else
            {
                ObjectPoolManager.Instance.Release(objToDelete);
            }
        }

        private IEnumerator ReturnInPullIfFarFromPlayer()
        {
            // spawnTime is read once, when the loop starts.
            WaitForSeconds wait = new WaitForSeconds(spawnTime);
            GameObject objectToRemove = null;

            while (true)
            {
                yield return wait;

                // Stops at the first far item, so only one item returns per tick: with three far
                // items and spawnTime 2, clearing them takes 6 seconds.
                for (int i = 0; i < spawnedObjects.Count; i++)
                {
                    if (Vector3.SqrMagnitude(spawnedObjects[i].transform.position - playerTr.position) > spawnDestroyRadiusSquare)
                    {
                        objectToRemove = spawnedObjects[i];
                        break;
                    }
                }

                if (objectToRemove != null)
                {
                    spawnedObjects.Remove(objectToRemove);
                    ObjectPoolManager.Instance.Release(objectToRemove);
                    objectToRemove = null;
                }
            }
        }


        private IEnumerator SpawnOneByOne()
        {
            WaitForSeconds wait = new WaitForSeconds(spawnTime);
            string key;
            while (true)
            {
                yield return wait;
                // A key is drawn on every tick, even at the cap. With an empty bots array,
                // Random.Range(0, 0) gives 0 and the index throws.
                key = bots[Random.Range(0, bots.Length)];
                if (spawnedObjects.Count < maxCount)
                {
                    Spawn(key);
                }
            }
        }

        private void Spawn(string key)
        {
            Vector3? spawnPosition = FindPositionForSpawn();
            if (spawnPosition != null)
            {
                GameObject go = ObjectPoolManager.Instance.Acquire(key, spawnPosition.Value, Quaternion.identity);
                go.GetComponent<InterractibleItem>().itemController = this;
                // The Contains check keeps one entry per object if the pool hands back one that
                // the list still holds.
                if (!spawnedObjects.Contains(go))
                    spawnedObjects.Add(go);
                ObjectSpawned?.Invoke(go);
            }
        }

        /// <summary>
        /// Tries up to 50 random points and returns null if none of them both lies outside the
        /// inner radius and hits ground.
        /// </summary>
        private Vector3? FindPositionForSpawn()
        {
            int maxIterationsCount = 50;

            for (int i = 0; i < maxIterationsCount; i++)
            {
                // insideUnitCircle is uniform over the disc, so with min 10 and max 100 about 1%
                // of tries (100/10000 of the area) fall inside the inner radius and are skipped.
                var position = Random.insideUnitCircle * spawnMaxRadius;
                Vector3 newPosition = new Vector3(position.x, heightOfSpawnRaycast, position.y) + playerTr.position;

                if (Vector3.Distance(new Vector3(newPosition.x, 0f, newPosition.z), new Vector3(playerTr.transform.position.x, 0f, playerTr.transform.position.z)) < spawnMinRadius)
                {
                    continue;
                }

                RaycastHit info = new RaycastHit();

                // The 1500-unit ray starts 1000 above the player, so it reaches 500 below the
                // player's height. Only layers in mask count, and a miss leaves info.collider
                // null.
                Physics.Raycast(new Ray(newPosition, -Vector3.up), out info, 1500, mask);

                if (info.collider != null)
                {
                    return info.point;
                }
            }

            return null;
        }


        private void OnDrawGizmosSelected()
        {
            // playerTr is set in Start, so the spheres are drawn only after play starts.
            if (playerTr == null)
                return;

            Gizmos.color = new Color(1, 0, 0, 0.3f);
            Gizmos.DrawSphere(playerTr.transform.position, spawnMaxRadius);
            Gizmos.DrawSphere(playerTr.transform.position, spawnMinRadius);
            Gizmos.DrawSphere(playerTr.transform.position, spawnDestroyRadius);
        }
    }
}
