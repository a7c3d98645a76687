/*
 * Pushes objects away when they enter this trigger, if their tag contains "Destructible". An
 * object with a Destructible component handles the hit itself, given this object's position and
 * the serialized force. Any other object gets the default handling: 3 points, a temporary
 * Rigidbody if it has none, an impulse away from this object, and a random hit sound.
 */
using VallaTra.Sound;
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class Destroyer : MonoBehaviour
    {
        [SerializeField]
        float explosionForce;
        private const string interractionTag = "Destructible";

        static string[] Sounds = new[] { "hit1", "hit2", "hit3", "hit4" };

        void OnTriggerEnter(Collider other)
        {
            // Contains rather than an exact match, so any tag that includes "Destructible"
            // qualifies.
            if (other.tag.Contains(interractionTag))
            {
                var destructible = other.gameObject.GetComponent<Destructible>();
                if (destructible != null)
                {
                    destructible.Interract(transform.position, explosionForce);
                }
                else
                {
                    DefaultInterraction(other);
                }              
            }
        }

        private void DefaultInterraction(Collider other)
        {
            GameState.instance.AddScores(3);
            var rb = other.gameObject.GetComponent<Rigidbody>();
            if (rb == null)
            {
                // Objects without physics get a temporary 50-mass body so the impulse can move
                // them; it is removed after 3 seconds, and a body the object already had stays.
                rb = other.gameObject.AddComponent<Rigidbody>();
                rb.mass = 50;
                StartCoroutine(DestroyRigidbody(3, rb));
            }

            // The target point is raised 2 units, so the push tilts upward. With this object at
            // the origin and the other at (4,0,0), the direction is (4,2,0) normalized, about
            // (0.89,0.45,0), times explosionForce.
            rb.AddForce((other.transform.position + Vector3.up * 2 - transform.position).normalized * explosionForce, ForceMode.Impulse);
            SoundController.Instance.Play(Sounds[Random.Range(0, Sounds.Length)], Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }



        IEnumerator DestroyRigidbody(float delay, Rigidbody rb)
        {
            yield return new WaitForSeconds(delay);
            // A Rigidbody destroyed in the meantime compares equal to null in Unity, so it is not
            // destroyed twice.
            if (rb != null)
                Destroy(rb);
        }
    }
}
