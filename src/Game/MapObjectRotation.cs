/*
 * Turns a map marker to follow the player's heading while its renderer is visible, and lets
 * MapController set a fixed rotation through LookOn.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class MapObjectRotation : MonoBehaviour
    {
        private Transform player;
        private Coroutine followCr;

        // Start is called before the first frame update
        void Start()
        {
            // GameState.instance.player has to exist by the time Start runs.
            player = GameState.instance.player.transform;
        }

        private void OnBecameVisible()
        {
            followCr = StartCoroutine(FollowCr());
        }

        private void OnBecameInvisible()
        {
            // followCr holds only the latest coroutine; OnDisable stops any others.
            if (followCr != null) StopCoroutine(followCr);
        }

        private IEnumerator FollowCr()
        {
            var waitTime = new WaitForSeconds(0.5f);
            yield return null;
            while (true)
            {
                // While timeScale is zero the loop leaves the rotation alone, so a rotation set by
                // LookOn holds. The scaled wait also does not elapse during that time.
                if (Time.timeScale > 0) {
                    // For example, a player yaw of 30 gives a marker y rotation of 210.
                    transform.rotation = Quaternion.Euler(-90, player.transform.rotation.eulerAngles.y + 180, 0);
                }
                yield return waitTime;
            }
        }

        public void LookOn(Quaternion target) 
        {
            transform.rotation = target;
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }
    }
}
