/*
 * Keeps a map marker 55 units above its target, matching only the target's yaw, and updates it
 * once per real-time second.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class MapObject : MonoBehaviour
    {
        public Transform target;

        // Start is called before the first frame update
        void Start()
        {
            StartCoroutine(FollowCr());   
        }

        private IEnumerator FollowCr()
        {
            // Realtime waiting keeps the marker updating while Time.timeScale is zero, and the
            // same wait object is reused on every pass.
            var waitTime = new WaitForSecondsRealtime(1.0f);
            while (true)
            {
                transform.position = target.position + Vector3.up * 55.0f;
                transform.rotation = Quaternion.Euler(0, target.rotation.eulerAngles.y, 0);

                yield return waitTime;
            }
        }
    }
}
