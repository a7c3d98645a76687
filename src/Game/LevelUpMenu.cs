/*
 * Shows a level-up panel whenever the player's level changes. On level up it saves the game data,
 * pauses game time and resets three stars and the close button. It then tweens them in one after
 * another, and its text gives the name, a localized message, the new level and the XP needed. When
 * the win menu isn't active it also plays the win sound and shows an interstitial ad three real
 * seconds later. The close button closes the panel and resumes time only after a one-second
 * real-time wait.
 */
using VallaTra.Data;
using Vallatra.Ad;
using VallaTra.Skills;
using VallaTra.Utils;

using System.Collections;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using VallaTra.Sound;

namespace VallaTra.Game
{
    public class LevelUpMenu : MonoBehaviour
    {
        [SerializeField] private GameObject winmenu;
        [SerializeField]
        private GameTimeController gameTime;
        [SerializeField]
        private Button close;
        [SerializeField]
        private RectTransform closeRectTr;
        [SerializeField]
        private Text levelUpMessage;
        [SerializeField]
        private Text nextLevelTextValue;
        [SerializeField]
        private GameObject lvlUpMenu;
        [SerializeField]
        private Image star1;
        [SerializeField]
        private Image star2;
        [SerializeField]
        private Image star3;
        /// <summary>
        /// False from the moment the panel opens until ChangeCanClose sets it a real second later;
        /// taps before that do nothing.
        /// </summary>
        private bool canClose;
        private VallaTra.Skills.SkillData.CharacterSkills character;

        private void Start()
        {
            character = Singleton<GameData>.Instance.skillData.GetPlayerStats();
            character.LevelChanged += OnLevelUpOpenMenu;

            close.onClick.AddListener(() =>
            {
                if (canClose)
                {
                    lvlUpMenu.SetActive(false);
                    gameTime.Resume();
                }
            });
        }

        private void OnLevelUpOpenMenu(int level)
        {

            Singleton<GameData>.Instance.saveData.Save();

            if (!winmenu.activeInHierarchy)
            {
                SoundController.Instance.Play("win", 1, 1);
                StartCoroutine(ShowAd());
            }

            canClose = false;
            lvlUpMenu.SetActive(true);
            gameTime.Pause();
            // Each star starts transparent at triple size, then fades in and shrinks to its normal
            // size.
            star1.color = new Color(1, 1, 1, 0);
            star1.rectTransform.localScale = Vector3.one * 3;
            star2.color = new Color(1, 1, 1, 0);
            star2.rectTransform.localScale = Vector3.one * 3;
            star3.color = new Color(1, 1, 1, 0);
            star3.rectTransform.localScale = Vector3.one * 3;
            closeRectTr.localScale = Vector3.zero;
            // Staggered: star 1 starts at 1.2 s, star 2 at 2.0 s and star 3 at 2.8 s, each taking
            // 0.8 s, so each begins as the one before ends. The close button grows from 3.1 s to
            // 4.1 s. DOTween's SetUpdate(true) makes these tweens ignore Time.timeScale.
            star1
                .DOColor(Color.white, 0.8f)
                .SetUpdate(true)
                .SetDelay(1.2f);

            star1.rectTransform
                .DOScale(1, 0.8f)
                .SetUpdate(true)
                .SetDelay(1.2f);

            star2
               .DOColor(Color.white, 0.8f)
               .SetUpdate(true)
               .SetDelay(2f);

            star2.rectTransform
                .DOScale(1, 0.8f)
                .SetUpdate(true)
                .SetDelay(2f);

            star3
               .DOColor(Color.white, 0.8f)
               .SetUpdate(true)
               .SetDelay(2.8f);

            star3.rectTransform
                .DOScale(1, 0.8f)
                .SetUpdate(true)
                .SetDelay(2.8f);

            closeRectTr.DOScale(1, 1).SetUpdate(true).SetDelay(3.1f);

            // A name, the localized "getLvl" text and the new level, joined with spaces.
            string levUpLocalized 
                = character.Name + " " 
                + Singleton<LocalizationService>.Instance.GetTextByKey("getLvl") 
                + " " + character.Level;
            
            levelUpMessage.text = levUpLocalized;
            nextLevelTextValue.text = character.NeedXpForLevelUp.ToString();
            StartCoroutine(ChangeCanClose());

        }

        private IEnumerator ShowAd()
        {
            // WaitForSecondsRealtime keeps the wait independent of the time scale.
            yield return new WaitForSecondsRealtime(3);
            Singleton<HeyzapAd>.Instance.ShowInterstitial();
        }

        private IEnumerator ChangeCanClose()
        {
            yield return new WaitForSecondsRealtime(1);
            canClose = true;
        }
    }
}
