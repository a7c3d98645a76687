/*
 * Runs the victory sequence for a finished quest. Win pauses game time and shows the win menu,
 * computes the money and XP reward, credits both to GameData at once, saves, plays the win sound
 * and animates three stars and the resume button. A reward-video button is given Reward as its
 * callback, which credits the same amounts once more, so the player ends up with double. Resuming
 * restores time and asks the QuestController to finish the quest, and an interstitial is requested
 * after three real-time seconds.
 */
using System.Collections;
using Vallatra.Ad;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Menu.Upgrades;
using VallaTra.Sound;
using VallaTra.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game {
    public class GameStateFinish : MonoBehaviour {
        [SerializeField]
        private GameObject winMenu;

        [SerializeField]
        private GameTimeController time;

        [SerializeField]
        private Text moneyText;

        [SerializeField]
        private Text xpText;

        [Header ("Buttons")]
        [SerializeField]
        private Button resumeButton;

        [SerializeField]
        private RewardVideoButton doubleRewardButton;

        [Header ("Animations")]
        [SerializeField]
        private RectTransform resumeButtonRectTr;

        [SerializeField]
        private Image star1;

        [SerializeField]
        private Image star2;

        [SerializeField]
        private Image star3;
        private int currentReward;
        private int currentXpReward;
        /// <summary>
        /// Read once in Start; Win relies on it, so Win must not run before this object's Start.
        /// </summary>
        UpgradeData.UpgradeInfo upgradEconomy;

        void Start () {
            upgradEconomy = Singleton<GameData>.Instance.upgradeData.GetUpgradeByName ("economyUpgrName");
        }
        internal void Win (QuestController questController, Level currentQuest) {
            time.Pause ();
            winMenu.SetActive (true);
            var upgradeLevel = upgradEconomy.CurrentUpgradeLevel;
            // The base reward grows by 5% per economy upgrade level, rounded down: a reward of 100
            // at upgrade level 3 gives 100 + floor(15) = 115.
            currentReward = currentQuest.reward + Mathf.FloorToInt (currentQuest.reward * upgradeLevel * 0.05f);
            moneyText.text = currentReward.ToString ();
            currentXpReward = currentQuest.xpReward;
            xpText.text = currentXpReward.ToString ();
            doubleRewardButton.SetReward (Reward);
            doubleRewardButton.gameObject.SetActive (true);

            // The reward is credited here before the player chooses anything, so the double-reward
            // button only has to add a second helping.
            Singleton<GameData>.Instance.moneyData.Money += currentReward;

            Singleton<GameData>.Instance.skillData.GetPlayerStats ().AddXp (currentQuest.xpReward);
            StartWinAnimation ();
            SoundController.Instance.Play ("win");
            // Saved after both money and XP are added, so the stored data already includes the
            // base reward.
            Singleton<GameData>.Instance.saveData.Save ();
            // Clearing first keeps repeated wins from stacking listeners that would each finish
            // the quest.
            resumeButton.onClick.RemoveAllListeners ();
            resumeButton.onClick.AddListener (() => {
                time.Resume ();
                winMenu.SetActive (false);
                questController.FinishQuest ();
            });
            StartCoroutine (ShowAd ());
        }
        IEnumerator ShowAd () {
            // Realtime wait, because timeScale is 0 while the win menu is open and a scaled wait
            // would never end.
            yield return new WaitForSecondsRealtime (3);
            Singleton<HeyzapAd>.Instance.ShowInterstitial ();
        }

        void OnDestroy () {
            this.StopAllCoroutines ();
        }

        /// <summary>
        /// Each star starts transparent at three times its size and fades and shrinks to full size.
        /// Each tween has its own delay, so they appear one after another at 1.2s, 2.0s and 2.8s,
        /// and the resume button scales in from zero at 3.1s. SetUpdate(true) makes the tweens run
        /// on unscaled time, which they need because Win has paused time.
        /// </summary>
        private void StartWinAnimation () {
            var colorA_0 = new Color (1, 1, 1, 0);
            var scale3 = Vector3.one * 3;

            star1.color = colorA_0;
            star1.rectTransform.localScale = scale3;

            star2.color = colorA_0;
            star2.rectTransform.localScale = scale3;

            star3.color = colorA_0;
            star3.rectTransform.localScale = scale3;

            resumeButtonRectTr.localScale = Vector3.zero;

            var duration = 0.8f;
            star1.DOColor (Color.white, duration).SetUpdate (true).SetDelay (1.2f);
            star1.rectTransform.DOScale (1f, duration).SetUpdate (true).SetDelay (1.2f);

            star2.DOColor (Color.white, duration).SetUpdate (true).SetDelay (2);
            star2.rectTransform.DOScale (1f, duration).SetUpdate (true).SetDelay (2);

            star3.DOColor (Color.white, duration).SetUpdate (true).SetDelay (2.8f);
            star3.rectTransform.DOScale (1f, duration).SetUpdate (true).SetDelay (2.8f);

            resumeButtonRectTr.DOScale (1f, 1f).SetUpdate (true).SetDelay (3.1f);
        }

        /// <summary>
        /// Adds the same money and XP again and shows twice the amounts. It hides the button so the
        /// bonus can't be claimed more than once.
        /// </summary>
        private void Reward () {
            Singleton<GameData>.Instance.moneyData.Money += currentReward;
            Singleton<GameData>.Instance.skillData.GetPlayerStats ().AddXp (currentXpReward);
            moneyText.text = (currentReward * 2).ToString ();
            xpText.text = (currentXpReward * 2).ToString ();
            doubleRewardButton.gameObject.SetActive (false);
        }
    }
}
