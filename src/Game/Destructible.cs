/*
 * Reacts to hits by pushing this object with an impulse from the hitter's position, ensuring it
 * has a 50-mass Rigidbody. Only the first hit scores 5 points and spawns the pooled effect named
 * by fxName. Every hit plays a random sound and schedules removal of the body after 5 seconds.
 * GetHit routes damage through the same path with a fixed force of 300.
 */
using VallaTra.Sound;
using System;
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class Destructible : MonoBehaviour, IDamagable
    {      
        [SerializeField]
        private string fxName;

        private Rigidbody rb;
        /// <summary>
        /// Set on the first hit and never cleared here, so score and effect happen once per
        /// instance.
        /// </summary>
        private bool destroyed;

        public Transform Position => transform;

        public bool IsDead => true;

        static string[] Sounds = new[] { "hit1", "hit2", "hit3", "hit4" };

        public void Interract(Vector3 destroyerPosition, float force)
        {
            // After ResetObject destroys the body, Unity reports it as null, so a later hit
            // fetches or adds a fresh one.
            if (rb == null)
            {
                rb = gameObject.GetComponent<Rigidbody>();
            }

            if (rb == null)
            {
                rb = gameObject.AddComponent<Rigidbody>();
                rb.mass = 50;
            }
            if (!destroyed)
            {
                destroyed = true;
                GameState.instance.AddScores(5);
                if (fxName != string.Empty)
                {
                    var fx = ObjectPoolManager.Instance.Acquire(fxName, transform.position, Quaternion.identity);
                    StartCoroutine(ResetObject(5, fx));
                }
            }
            else
            {
                // Every repeat hit schedules its own removal of the current body.
                StartCoroutine(ResetObject(5, null));
            }

            
            SoundController.Instance.Play(Sounds[UnityEngine.Random.Range(0, Sounds.Length)], UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
            rb.AddForce((transform.position + Vector3.up * 2 - destroyerPosition).normalized * force, ForceMode.Impulse);
        }

        IEnumerator ResetObject(float time,GameObject fx)
        {
            yield return new WaitForSeconds(time);

            if (fx != null)
            {
                ObjectPoolManager.Instance.Release(fx);
            }
            if (rb != null)
                Destroy(rb);
        }

        public void GetHit(IDamagable damager, float damage)
        {
            // The damage amount does not change the push; the force is always 300.
            Interract(damager.Position.position, 300);
        }
    }
}
