/*
 * Shows a message on a UI Text and fades it by lowering alpha in 0.01 steps, then hides
 * objectToFade. Each write stops running coroutines first, so a new message restarts the fade at
 * full opacity.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


namespace VallaTra.Game
{
	public class GUITextFadeOut : MonoBehaviour
    {
        [SerializeField] private Text textUI;
        [SerializeField] private GameObject objectToFade;

        public void WriteRealtime(string text)
        {
            objectToFade.SetActive(true);
            textUI.text = text;
            StopAllCoroutines();
            StartCoroutine(FadeOutRealtime());
        }

        public void Write(string text)
        {
            objectToFade.SetActive(true);
            textUI.text = text;
            StopAllCoroutines();
            StartCoroutine(FadeOut());
        }

        /// <summary>
        /// Uses unscaled time, so it runs while Time.timeScale is zero: a 4-second hold, then about
        /// 100 steps of 0.5 seconds, roughly 50 seconds of fading.
        /// </summary>
        IEnumerator FadeOutRealtime()
        {
            textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1f);

            float step = 0.01f;
            float sec = 0.5f;
            var wfs = new WaitForSecondsRealtime(sec);

            yield return new WaitForSecondsRealtime(4);

            float a = 0.0f;

            while (a < 1.0f)
            {
                textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1f - a);
                yield return wfs;
                a += step;
            }

            objectToFade.SetActive(false);
        }

        internal void Reset()
        {
            objectToFade.SetActive(false);
        }

        /// <summary>
        /// Scaled time with no hold: about 100 steps of 0.04 seconds, so the text fades over
        /// roughly 4 seconds.
        /// </summary>
        IEnumerator FadeOut()
        {
            textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1f);

			float step = 0.01f;
            float sec = 0.04f;
            var wfs = new WaitForSeconds(sec);

            float a = 0.0f;

            while (a < 1.0f)
            {
                textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1f - a);
                yield return wfs;
                a += step;
            }

            objectToFade.SetActive(false);
        }
    }
}
