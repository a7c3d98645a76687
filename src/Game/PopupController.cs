/*
 * Creates floating text popups from an object pool and keeps a list of the ones in use. Each popup
 * calls Release when its animation ends, which drops it from the list and returns it to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game {
    public class PopupController : MonoBehaviour {
        /// <summary>
        /// Дополнительные поля для текста
        /// </summary>
        private List<GameObject> popups;

        public Camera gameCamera;

        /// <summary>
        /// The list exists only after Start, so Show, ShowXp and Release must not be called
        /// earlier.
        /// </summary>
        void Start () {
            popups = new List<GameObject> ();
        }

        /// <summary>
        /// Uses the "PopupXp" pool entry and its PopupXp component instead of Popup, so it has no
        /// colour argument.
        /// </summary>
        public void ShowXp (Vector3 position, string text, float time = 2f, float freezeTime = 0) {
            var newPopup = ObjectPoolManager.Instance.Acquire ("PopupXp");
            newPopup.GetComponent<PopupXp> ().ShowXp (this, position, text, time, freezeTime);
            popups.Add (newPopup);
        }
        public void Show (Vector3 position, string text, Color color, float time = 2f, float freezeTime = 0) {
            var newPopup = ObjectPoolManager.Instance.Acquire ("Popup");
            newPopup.GetComponent<Popup> ().Show (this, position, text, color, time, freezeTime);
            popups.Add (newPopup);
        }

        /// <summary>
        /// Returns the object to the pool even when it is not in the list.
        /// </summary>
        public void Release (GameObject gameobj) {
            if (popups.Contains (gameobj))
                popups.Remove (gameobj);
            ObjectPoolManager.Instance.Release (gameobj);
        }
    }
}
