/*
 * A floating text label taken from a pool. Show positions it, sets its colour and text, and starts
 * a coroutine that keeps it facing the controller's camera. After an optional freeze, the
 * coroutine makes the label rise and fade, then hands the object back to the PopupController for
 * release to the pool.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game {
    public class Popup : MonoBehaviour {
        public float speed;
        private GameObject popup;
        public TextMesh textMesh;

        private Transform mainCameraTransform;
        private PopupController controller;

        void OnEnable () {
            if (textMesh == null)
                textMesh = gameObject.GetComponentInChildren<TextMesh> ();
        }

        public void Show (PopupController controller, Vector3 position, string text, Color color, float time = 2f, float freezeTime = 0) {
            this.controller = controller;
            gameObject.SetActive (true);
            transform.position = position;
            textMesh.color = color;
            textMesh.text = text;

            StartCoroutine (FadeOutSmoothly (time, freezeTime, color));
        }

        /// <summary>
        /// Driven by Time.deltaTime, so while timeScale is 0 the label neither moves nor fades and
        /// its lifetime stops.
        /// </summary>
        IEnumerator FadeOutSmoothly (float time, float freezeTime, Color color) {
            float t = 0;
            Color tempC = color;
            // Total life is time + freezeTime. Alpha is measured from the end of the freeze, so
            // the fade takes the whole time after it.
            while (t < time + freezeTime) {
                transform.LookAt (controller.gameCamera.transform);
                t += Time.deltaTime;
                if (t > freezeTime) {
                    transform.Translate (Vector3.up * Time.deltaTime * speed);
                    // For time 2 and freezeTime 1, at t = 2 the alpha is 1 - (1 / 2) = 0.5,
                    // reaching 0 when t = 3.
                    tempC.a = 1f - Mathf.Clamp01 ((t - freezeTime) / time);
                    textMesh.color = tempC;
                }
                yield return null;
            }
            controller.Release (gameObject);
        }
    }
}
