/*
 * Controls game time by setting Time.timeScale to 0 or 1, and reads the elapsed level time as a
 * GameTime.
 */
using UnityEngine;

namespace VallaTra.Game {
    public class GameTimeController : MonoBehaviour {
        /// <summary>
        /// Resets the global timeScale on scene start in case the previous scene left it paused.
        /// </summary>
        void Start () {
            Resume ();
        }

        public GameTime GetLevelTime () {
            return new GameTime (Time.timeSinceLevelLoad);
        }
        public void Pause () {
            Debug.Log("call pause");
            Time.timeScale = 0;
        }
        public void Resume () {
            Debug.Log("call resume");
            Time.timeScale = 1;
        }
    }
}
