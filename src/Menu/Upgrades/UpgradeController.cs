/*
 * Runs the in-game upgrade panel. The open button may make Android Java calls, then shows the
 * panel, rebuilds its list, pauses game time and scales the panel in; the close button hides it
 * and resumes time. Start caches the shared upgrade, money and save data, with money and save data
 * in static fields, so UpgradeElement can call the static Buy, Save and CanPlayerBuyUpgrade. Start
 * also ties the list rebuild to money changes and the static Upgraded event. Each rebuild creates
 * one UpgradeElement per upgrade and re-arms the reward video to pay 40 coins times the economy
 * upgrade level, at least 1.
 */
using System;
using System.Collections.Generic;
using VallaTra.Data;
using VallaTra.Game;
using Vallatra.Ad;
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Upgrades
{
    public class UpgradeController : MonoBehaviour
    {
        [SerializeField] private RectTransform upgradeRect;
        [SerializeField] private GameObject upgradePrefab;
        [SerializeField] private Transform container;
        private UpgradeData data;
        /// <summary>
        /// Static and only filled in Start, so the static helpers below need a started controller
        /// before they are called.
        /// </summary>
        private static SaveData saveData;
        private static MoneyData moneyData;

        /// <summary>
        /// Raised after each Buy and by ForceUpgrade. Being static, it outlives any one controller,
        /// so OnDestroy has to unsubscribe.
        /// </summary>
        public static Action Upgraded;

        [Header("Open-Close refs")]
        [SerializeField] private GameObject upgradeGameobject;
        [SerializeField] private Button openButton;
        [SerializeField] private Button closeButton;
        [Header("Other refs")]
        [SerializeField] private Text moneyText;
        [SerializeField] private RewardVideoButton reward;
        [SerializeField] private GameTimeController time;

        private Color moneyTextColor;
        private List<GameObject> upgradesElementList;

        private void Start()
        {
            openButton.onClick.AddListener(() =>
            {
                Debug.Log("====>升级按钮");

                // Runs only when the GAMETYPE pref is "AD" and the PHONE pref is not "233". The
                // type string is "interstitial" for a "VIVO" phone and "native" otherwise, and it
                // is passed with fixed arguments to static Java methods.
                if (PlayerPrefs.GetString("GAMETYPE") == "AD"&& PlayerPrefs.GetString("PHONE") != "233")
                {
                    string type = "native";
                    if (PlayerPrefs.GetString("PHONE")=="OPPO")
                    {
                        type = "native";
                    }
                    if (PlayerPrefs.GetString("PHONE") == "VIVO")
                    {
                        type = "interstitial";
                    }
                        
                        AndroidJavaClass adClass = new AndroidJavaClass("edu.Ka");
                        adClass.CallStatic("showKds", type, 8);
                        AndroidJavaClass bannerClass = new AndroidJavaClass("edu.Ka");
                        bannerClass.CallStatic("showKds", "banner", 2);
                    AndroidJavaClass iconClass = new AndroidJavaClass("edu.vivo.Comm");
                    iconClass.CallStatic("showIcon", 3, 1500, 0);
                }

                upgradeGameobject.SetActive(true);
                // Must follow SetActive(true), because FillContainerWithData returns early while
                // the container is inactive in the hierarchy.
                FillContainerWithData();
                time.Pause();
                upgradeRect.localScale = Vector3.zero;
                // SetUpdate(true) makes the tween independent of Time.timeScale, so the 0.5 s
                // scale-in can still play after the pause.
                upgradeRect.DOScale(1, 0.5f).SetUpdate(true);
            });

            closeButton.onClick.AddListener(() =>
            {
                upgradeGameobject.SetActive(false);
                time.Resume();
            });

            data = Singleton<GameData>.Instance.upgradeData;
            moneyData = Singleton<GameData>.Instance.moneyData;
            saveData = Singleton<GameData>.Instance.saveData;
            upgradesElementList = new List<GameObject>();
            
            // Rebuilding on every money change keeps each buy button's interactable state in step
            // with the balance.
            moneyData.MoneyChanged += FillContainerWithData;
            SetupContainer();
            Upgraded += FillContainerWithData;

            moneyTextColor = moneyText.color;
            Singleton<GameData>.Instance.moneyData.MoneyChanged += ChangeMoneyText;
            ChangeMoneyText();

            // Initial reward: 40 times the economy upgrade level, floored at 1. Level 0 or 1 pays
            // 40 and level 3 pays 120. The level is read when the reward fires.
            reward.SetReward(() =>
            {
                int multiplier = Singleton<GameData>.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
                if (multiplier < 1) multiplier = 1;
                Singleton<GameData>.Instance.moneyData.Money += 40 * multiplier;
            });
        }
        
        /// <summary>
        /// Flashes the balance green over 0.4 s, then fades back to the colour captured in Start
        /// over 0.2 s; the flash only runs while the text is active.
        /// </summary>
        private void ChangeMoneyText()
        {
            moneyText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
            if (moneyText.IsActive())
            {
                moneyText.DOColor(Color.green, 0.4f).
                    OnComplete(() =>{ moneyText.DOColor(moneyTextColor, 0.2f); });
            }
        }

        private void OnDestroy()
        {
            moneyData.MoneyChanged -= FillContainerWithData;
            Singleton<GameData>.Instance.moneyData.MoneyChanged -= ChangeMoneyText;
            Upgraded -= FillContainerWithData;
        }
        
        public void FillContainerWithData()
        {
            if (!container.gameObject.activeInHierarchy) return;

            // Destroys the previous elements and creates one element per upgrade, in asset order.
            for (int i = 0; i < upgradesElementList.Count; i++)
            {
                Destroy(upgradesElementList[i]);
            }
            upgradesElementList.Clear();
            
            foreach (var element in data)
            {
                var elGameobject = Instantiate(upgradePrefab, container, false);
                 upgradesElementList.Add(elGameobject);
                UpgradeElement upEl = elGameobject.GetComponent<UpgradeElement>();
                upEl.upgradeControllerRef = this;
                upEl.SetupUpgrade(element);
            }

            // Unlike the reward set in Start, the level is captured now, so the payout uses the
            // level as of the last rebuild.
            int multiplier = Singleton<GameData>.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
            if (multiplier < 1) multiplier = 1;
            reward.SetReward(() =>
            {
                Singleton<GameData>.Instance.moneyData.Money += 40 * multiplier;
            });
        }

        /// <summary>
        /// Subtracts the price with no balance check; ApplyUpgrade calls CanPlayerBuyUpgrade first.
        /// </summary>
        internal static void Buy(int price)
        {
            moneyData.Money -= price;
            Upgraded?.Invoke();
        }

        public void ForceUpgrade()
        {
            Upgraded?.Invoke();
        }

        internal static void Save()
        {
            saveData.Save();
        }

        #region Setups

        private void SetupContainer()
        {
            
        }

        #endregion

        #region Calculations

        /// <summary>
        /// True when the balance equals the price too: 260 coins buys a 260 upgrade.
        /// </summary>
        internal static bool CanPlayerBuyUpgrade(UpgradeData.UpgradeInfo info)
        {
            return moneyData.Money >= info.Price;
        }

        /// <summary>
        /// Each row is the prefab's height plus 30: five rows of 100 give 650.
        /// </summary>
        private float CalculateContainerHeight()
        {
            return data.Count * (upgradePrefab.GetComponent<RectTransform>().sizeDelta.y + 30);
        }

        #endregion
    }
}
