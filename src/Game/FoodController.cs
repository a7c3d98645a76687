/*
 * Tracks nearby EatableBot objects reported through FoodFound and FoodLost. Its two buttons each
 * consume the first tracked one. Pick-up adds food currency and eat adds 10 health with a sound.
 * Both buttons are visible only while the list is non-empty. Start creates the list, so it must
 * run before either report method.
 */
using VallaTra.Data;
using VallaTra.Menu.Upgrades;
using VallaTra.Sound;
using VallaTra.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class FoodController : MonoBehaviour
    {
        public Button pickUpFoodBtn;
        public Button eatFoodBtn;
        public Player player;
        public PlayerUpgrades playerUpgrades;
        private List<EatableBot> eatables;
        private MoneyData moneyData;

        private void Start()
        {
            eatables = new List<EatableBot>();
            moneyData = Singleton<GameData>.Instance.moneyData;
            // On one specific device model, the pick-up button is moved to a fixed local position.
            if(SystemInfo.deviceModel.Contains("OPPO PCRM00"))
            {
                Debug.Log("====>OPPO PCRM00 捡食物按钮修改");
                (this.pickUpFoodBtn.transform as RectTransform).localPosition = new Vector2(-6,-380);
            }
            pickUpFoodBtn.onClick.AddListener(() =>
            {
                var foodBot = eatables.FirstOrDefault();
                if (foodBot != null)
                {
                    foodBot.Eaten();
                    eatables.Remove(foodBot);
                    var amount = 1;
                    // Random.value lies in [0,1], so this roll succeeds with probability close to
                    // the chance. The next roll needs the chance above value+1, so only a chance
                    // over 1 can give a third unit. Example: with chance 1.5, the first bonus is
                    // certain and the second comes about half the time.
                    if (playerUpgrades.currentHunterChanceToGetMoreFood > Random.value)
                    {
                        amount++;
                    }
                    if (playerUpgrades.currentHunterChanceToGetMoreFood > Random.value + 1f)
                    {
                        amount++;
                    }
                    moneyData.Food += amount;
                    SetButtons();
                }
            });
            eatFoodBtn.onClick.AddListener(() =>
            {
                var foodBot = eatables.FirstOrDefault();
                if (foodBot != null)
                {
                    foodBot.Eaten();
                    eatables.Remove(foodBot);
                    player.Health += 10;
                    SetButtons();
                    SoundController.Instance.Play("eat", Random.Range(0.5f, 0.7f), Random.Range(0.8f, 1.2f));
                }
            });
        }

        internal void FoodLost(EatableBot eatableBot)
        {
            // The membership checks keep the list free of duplicates and refresh the buttons only
            // when it changes.
            if (eatables.Contains(eatableBot))
            {
                eatables.Remove(eatableBot);
                SetButtons();
            }
        }

        internal void FoodFound(EatableBot eatableBot)
        {
            if (!eatables.Contains(eatableBot))
            {
                eatables.Add(eatableBot);
                SetButtons();
            }
        }

        private void SetButtons()
        {
            // Both buttons share one visibility rule.
            var count = eatables.Count;
            pickUpFoodBtn.gameObject.SetActive(count > 0);
            eatFoodBtn.gameObject.SetActive(count > 0);
        }
    }
}
