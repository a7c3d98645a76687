/*
 * Destroys its GameObject destroyTime seconds after each enable.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Utils
{
    public class TimeDestroyer : MonoBehaviour
    {
        [SerializeField] private float destroyTime;

        private void OnEnable()
        {
            // Deactivating the GameObject stops this coroutine, so reactivation starts a fresh
            // full countdown.
            StartCoroutine(DestroyAfter(destroyTime));
        }

        private IEnumerator DestroyAfter(float destroyTime)
        {
            yield return new WaitForSeconds(destroyTime);
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
