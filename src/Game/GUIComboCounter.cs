/*
 * Turns each GameState.ScoresChanged event into combo-scaled points. Events arriving within
 * comboCooldown of the previous one raise the combo; a longer gap resets it to 1. The base amount
 * times the combo is added to GameState.Scores, and the total label flashes green. A combo panel
 * then appears and fades. Start subscribes and OnDestroy unsubscribes.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class GUIComboCounter : MonoBehaviour
    {
        [SerializeField]
        private Text totalScores;
        [SerializeField]
        private Text comboTextStatic;
        [SerializeField]
        private float comboCooldown;
        [SerializeField]
        private Text comboText;
        [SerializeField]
        private GameObject comboHitGameobject;

        [SerializeField]
        private Image comboHitImage;

        private float lastScoreTime;
        private int comboCount;
        private bool newScoreAdding;
        private Color totalScoresStartColor;

        public int ComboCount => comboCount;

        

        private void Start()
        {
            newScoreAdding = false;
            comboCount = 0;
            // Captured before the first ChangeScores so the flash always returns to the original
            // colour.
            totalScoresStartColor = totalScores.color;
            ChangeScores();
            comboText.text = string.Empty;
            comboHitGameobject.SetActive(false);
            lastScoreTime = Time.time;
            GameState.instance.ScoresChanged += ChangeComboCounter;
        }

        private void ChangeScores()
        {
            totalScores.text = GameState.instance.Scores.ToString();
            // Tweens to green over 0.4 s, then back to the saved colour over 0.2 s.
            totalScores.DOColor(Color.green, 0.4f).OnComplete(() =>
            {
                totalScores.DOColor(totalScoresStartColor, 0.2f);
            });
        }

        private void OnDestroy()
        {
            GameState.instance.ScoresChanged -= ChangeComboCounter;
        }

        private void ChangeComboCounter(int scores)
        {
            newScoreAdding = true;
            var diff = Time.time - lastScoreTime;
            lastScoreTime = Time.time;
            // Example with cooldown 2 and base 3: events at 1 s, 2.5 s and 5 s after Start give
            // combos 1, 2 and 1. They add 3, 6 and 3. The first event counts from Start's
            // timestamp.
            if (diff  > comboCooldown)
            {
                comboCount = 1;
            }
            else
            {
                comboCount++;
            }

            GameState.instance.Scores += comboCount * scores;

            ChangeScores();
            comboHitGameobject.SetActive(true);

            comboText.text = comboCount.ToString();

            // Stopping first keeps a single fade running, and each event restarts it at full
            // opacity.
            StopAllCoroutines();
            StartCoroutine(FadeInComboInfo());
        }

        IEnumerator FadeInComboInfo()
        {
            newScoreAdding = false;

            comboHitImage.color = new Color(comboHitImage.color.r, comboHitImage.color.g, comboHitImage.color.b, 1);
            comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 1);
            comboTextStatic.color = new Color(comboTextStatic.color.r, comboTextStatic.color.g, comboTextStatic.color.b, 1);
            var deltaTime = 0.05f;
            var wait = new WaitForSeconds(deltaTime);
            float time = 0;

            // Alpha is 1 minus elapsed time, in 0.05 s steps, so it reaches 0 at one second
            // whatever the cooldown. With cooldown 0.5, the panel hides at about half opacity.
            // Past one second, alpha goes below zero.
            while (time < comboCooldown)
            {
                comboHitImage.color = new Color(comboHitImage.color.r, comboHitImage.color.g, comboHitImage.color.b, 1 - time);
                comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 1 - time);
                comboTextStatic.color = new Color(comboTextStatic.color.r, comboTextStatic.color.g, comboTextStatic.color.b, 1 - time);
                if (newScoreAdding)
                {
                    break;
                }
                yield return wait;
                time += deltaTime;
            }
            comboHitGameobject.SetActive(false);
        }
    }
}
