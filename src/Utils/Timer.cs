/*
 * Cooldown timer: elapsed time accumulates each frame, and Ready turns true once it reaches the
 * cooldown.
 */
using UnityEngine;

namespace VallaTra.Utils
{
    public class Timer : MonoBehaviour
    {
        private float curTime;
        private float cooldown;
        
        public float Cooldown
        {
            get { return cooldown; }
            set
            {
                cooldown = value;
                // Setting Cooldown restarts the count, so Ready stays false until the new cooldown
                // elapses, unless the cooldown is zero or negative.
                Reset();
            }
        }

        public bool Ready => curTime >= cooldown;

        private void Awake()
        {
            curTime = 0;
        }

        private void Update()
        {
            curTime += Time.deltaTime;
        }

        public void Reset()
        {
            curTime = 0;
        }
    }
}
