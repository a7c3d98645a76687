/*
 * Runs an hourly free money reward. A coroutine reads the saved claim time each second and fills
 * two images by the elapsed fraction of the hour. It also shows the time left and enables the
 * claim button once the hour has passed. Claiming shows the reward panel, stamps the current time,
 * and adds a random amount of money.
 */
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Utils;
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace VallaTra.Menu.FreePrize
{
    public class FreePrizeManager : MonoBehaviour
    {
        [Space]
        public Image imageBackground;
        public Image freePrizeIcon;
        public Text timeRewardText;
        public GameObject rewardObject;
        public Button getRewardButton;
        public Text prizeText;
        public Button closePrizeMenuButton;

        public int minPrize = 20;
        public int maxPrize = 60;

        /// <summary>
        /// One hour between claims.
        /// </summary>
        private const int REWARD_TIME_SECONDS = 3600;

        /// <summary>
        /// Claim time stored in PlayerPrefs as an invariant-culture string, so a change of the
        /// device's culture reads it the same; with no saved value it defaults to one hour ago, so
        /// a first launch can claim at once.
        /// </summary>
        private DateTime LastReward
        {
            get
            {
                return DateTime.Parse(
                    PlayerPrefs.GetString("freePrize", DateTime.Now.Subtract(TimeSpan.FromHours(1)).ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            }
            set
            {
                PlayerPrefs.SetString("freePrize", value.ToString(CultureInfo.InvariantCulture));
            }
        }

        private void Start()
        {
            this.getRewardButton.onClick.AddListener(() => { this.ShowPrize(); });
            this.closePrizeMenuButton.onClick.AddListener(() =>
            {
                rewardObject.SetActive(false);
            });
            StartCoroutine(StartTimer());
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }

        IEnumerator StartTimer()
        {
            var wait = new WaitForSeconds(1);

            while (true)
            {
                // LastReward is parsed from PlayerPrefs again on every tick.
                var elapsedSeconds = (DateTime.Now - this.LastReward).TotalSeconds;

                // A claim time in the future, as after the clock moves back, is reset to now; this
                // restarts the full hour and skips the GUI update for this tick.
                if (elapsedSeconds < 0)
                {
                    this.LastReward = DateTime.Now;
                }
                else
                {
                    // Clamped so the fill never exceeds 1 and the time left never goes negative.
                    // Example: 5400 s elapsed becomes 3600, giving fill 1 and zero time left.
                    if (elapsedSeconds > REWARD_TIME_SECONDS)
                    {
                        elapsedSeconds = REWARD_TIME_SECONDS;
                    }

                    // Example: 1800 s elapsed gives 1800 s left and a fill of 0.5.
                    var timeLeft = new GameTime(REWARD_TIME_SECONDS - (float)elapsedSeconds);
                    string timeText;
                    // When both the minutes and seconds of the time left read zero, the label is
                    // cleared instead of showing a zero time.
                    if (timeLeft.Minutes == 0 && timeLeft.Seconds == 0)
                    {
                        timeText = string.Empty;
                    }
                    else
                    {
                        timeText = timeLeft.ToString();
                    }
                    SetGUI((float)elapsedSeconds / REWARD_TIME_SECONDS, timeText);
                }

                // Also runs after a reset, where elapsedSeconds is negative, so the button stays disabled then.
                getRewardButton.interactable = elapsedSeconds >= REWARD_TIME_SECONDS;

                yield return wait;
            }
        }

        private void SetGUI(float part, string textTime)
        {
            this.imageBackground.fillAmount = part;
            this.freePrizeIcon.fillAmount = part;
            this.timeRewardText.text = textTime;
        }

        private void ShowPrize()
        {
            rewardObject.SetActive(true);
            // Off at once, so a second click before the next timer tick pays nothing.
            getRewardButton.interactable = false;
            LastReward = DateTime.Now;
            // The int overload of Random.Range excludes the maximum, so the defaults pay 20 to 59.
            var prize = Random.Range(minPrize, maxPrize);
            Singleton<GameData>.Instance.moneyData.Money += prize;
            prizeText.text = prize.ToString();
        }
    }
}
