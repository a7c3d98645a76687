/*
 * A floating XP label: ShowXp places and activates it and starts a coroutine that turns it toward
 * the controller's camera each frame and, after freezeTime, moves it upward and fades text and
 * sprite. After time plus freezeTime it hands the object back through controller.Release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game
{
    public class PopupXp : MonoBehaviour
    {
        public float speed;
        GameObject popup;
        public TextMesh textMesh;
        public SpriteRenderer spriteRenderer;
        Transform mainCameraTransform;
        PopupController controller;

        public Color xpColor;

        void OnEnable()
        {
            // Falls back to a TextMesh on this object or its children when none is assigned.
            if (textMesh == null)
            {
                textMesh = gameObject.GetComponentInChildren<TextMesh>();
            }
        }

        public void ShowXp(PopupController controller, Vector3 position, string text, float time = 2.0f, float freezeTime = 0.0f)
        {
            this.controller = controller;
            gameObject.SetActive(true);
            transform.position = position;
            textMesh.text = text;

            StartCoroutine(FadeOutSmoothlyXp(time, freezeTime, xpColor));
        }

        IEnumerator FadeOutSmoothlyXp(float time, float freezeTime, Color xpColor)
        {
            float elapsed = 0.0f;

            // Text starts from xpColor and the sprite from white; only their alpha changes.
            Color textColor = xpColor;
            Color spriteColor = Color.white;

            while (elapsed < time + freezeTime)
            {
                transform.LookAt(controller.gameCamera.transform);
                elapsed += Time.deltaTime;

                // Colors and position change only after the freeze; e.g. time 2 and freezeTime 0.5
                // at elapsed 1.5 give alpha 1 - 1.0 / 2 = 0.5.
                if (elapsed > freezeTime)
                {
                    this.transform.Translate(Vector3.up * Time.deltaTime * speed);
                    // Alpha is measured from the end of the freeze, so it falls from 1 to zero
                    // over time and reaches zero as the loop ends.
                    float alpha = 1.0f - Mathf.Clamp01((elapsed - freezeTime) / time);

                    textColor.a = alpha;
                    spriteColor.a = alpha;

                    textMesh.color = textColor;
                    spriteRenderer.color = spriteColor;
                }

                yield return null;
            }

            controller.Release(gameObject);
        }
    }
}
