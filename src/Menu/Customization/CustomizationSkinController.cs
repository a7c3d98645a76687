/*
 * Drives the skin half of the customization menu and opens and closes the menu itself. Start wires
 * the open button, the close element, the left and right skin buttons, and a reward video that
 * adds money. ChangeSkin is the single path for showing a skin. It wraps the index, puts the
 * skin's texture on the player model's material, shows the buy button for unowned skins and stores
 * owned ones as current. Every money change redraws the shown skin, so the buy button's state
 * follows the balance.
 */
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Utils;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace VallaTra.Menu.Customization
{
    public class CustomizationSkinController : MonoBehaviour
    {
        [Header("Model Refs")]
        [SerializeField]
        private RectTransform customizationRect;
        [SerializeField]
        private Camera imageCamera;
        [SerializeField]
        private Animator customizationCharAnimator;
        [SerializeField]
        private Transform playerModelTransform;
        [SerializeField]
        private Button customizationButton;
        [SerializeField]
        private GameObject customizationMenu;
        [SerializeField]
        private Button customizationElement;
        [SerializeField]
        private Button rightButtonChangeSkin;
        [SerializeField]
        private Button leftButtonChangeSkin;
        [SerializeField]
        private Button buySkinButton;
        [SerializeField]
        private Text priceText;
        [SerializeField]
        private GameTimeController gameTime;

        [SerializeField]
        private CustomizationDressController hatDress;
        [SerializeField]
        Vallatra.Ad.RewardVideoButton reward;
        [SerializeField]
        PlayerCustomization playerCustomization;
        private CustomizationData data;
        protected MoneyData moneyData;
        protected SaveData saveData;
        private Material playerSkinMaterial;
        private int currentIndexSkin;
        private bool rotateModel;
        public Action Bought;

        private readonly Quaternion START_ROTATION = Quaternion.Euler(0f, 15f, 0);

        public int CurrentDressIndex
        {
            get
            {
                int returnValue = currentIndexSkin;
                if (returnValue > data.skins.Length - 1)
                {
                    returnValue = 0;
                }
                if (returnValue < 0)
                {
                    returnValue = data.skins.Length - 1;
                }
                return returnValue;
            }
        }

        private void Start()
        {
            data = Singleton<GameData>.Instance.customiztionData;
            moneyData = Singleton<GameData>.Instance.moneyData;
            saveData = Singleton<GameData>.Instance.saveData;

            // On closing, the save happens first; EnableMenu(false) then restores the saved hat
            // and the skin is redrawn at the last bought one, hiding the buy button.
            customizationElement.onClick.AddListener(() =>
            {
                Singleton<GameData>.Instance.saveData.Save();
                EnableMenu(false);
                gameTime.Resume();

                SetInitialSkin();

                customizationRect.localScale = Vector3.zero;
                // SetUpdate(true) runs the tween on unscaled time. After a 0.3 second delay, the
                // rect grows from zero to full size over half a second.
                customizationRect.DOScale(1, .5f).SetUpdate(true).SetDelay(0.3f);
            });
            // This is added after the first handler, so it saves a second time once the menu has
            // closed.
            customizationElement.onClick.AddListener(SaveOnExit);

            customizationButton.onClick.AddListener(() =>
            {
                Debug.Log("====>自定义按钮");


                if (PlayerPrefs.GetString("GAMETYPE") == "AD" && PlayerPrefs.GetString("PHONE") != "233")
                {
                    AndroidJavaClass bannerClass = new AndroidJavaClass("edu.Ka");
                    bannerClass.CallStatic("showKds", "banner", 2);

                    AndroidJavaClass iconClass = new AndroidJavaClass("edu.vivo.Comm");
                    iconClass.CallStatic("showIcon", 3, 1500, 0);
                }

                // EnableMenu(true) also refreshes the hat carousel, which turns on its
                // money-driven redraws.
                EnableMenu(true);
                gameTime.Pause();

            });

            moneyData.MoneyChanged += RedrawItems;

            playerSkinMaterial = FindPlayerModelMaterial();
            SetChangeSkinButtons();
            // The model starts on the stored skin. RedrawItems then wraps the index and sets up
            // the buy button.
            currentIndexSkin = data.skinCurrentIndex;
            RedrawItems();
            // Closing at startup also applies the stored customization and resets the hat carousel
            // to its stored hat.
            EnableMenu(false);

            reward.SetReward(() =>
            {

                // The reward scales with the economy upgrade level, which is floored at 1. Level 0
                // or 1 gives 40 money; level 3 gives 120.
                int eco = Singleton<GameData>.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
                if (eco < 1)
                    eco = 1;

                Singleton<GameData>.Instance.moneyData.Money += 40 * eco;

            });
        }

        private void EnableMenu(bool enable)
        {
            customizationMenu.SetActive(enable);
            if (enable)
            {
                imageCamera.enabled = true;
                hatDress.Refresh(true);
                // UnscaledTime makes the preview animator ignore Time.timeScale while the menu is
                // open. Closing the menu sets it back to Normal.
                customizationCharAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
            else
            {
                imageCamera.enabled = false;
                playerCustomization.SetCustomization();
                hatDress.Refresh(false);
                customizationCharAnimator.updateMode = AnimatorUpdateMode.Normal;
            }
        }

        private void SaveOnExit()
        {
            saveData.Save();
        }

        private void RedrawItems()
        {
            // Unlike the hat carousel, this redraw runs whether or not the menu is open.
            ChangeSkin(currentIndexSkin);
        }

        private void OnDestroy()
        {
            moneyData.MoneyChanged -= RedrawItems;
        }

        private Material FindPlayerModelMaterial()
        {
            // Renderer.materials returns instanced copies, so texture changes affect only this
            // model.
            return playerModelTransform.gameObject.GetComponent<SkinnedMeshRenderer>().materials[0];
        }

        private void StopModelRotation()
        {
            rotateModel = false;
        }

        private void SetChangeSkinButtons()
        {
            rightButtonChangeSkin.onClick.AddListener(() => { Debug.Log("====>皮肤右"); currentIndexSkin = ChangeSkin(++currentIndexSkin); });
            leftButtonChangeSkin.onClick.AddListener(() => { Debug.Log("====>皮肤左"); currentIndexSkin = ChangeSkin(--currentIndexSkin); });
        }

        private int ChangeSkin(int skinNum)
        {
            // When the GAMETYPE preference is "AD" and PHONE is not "233", a static method on an
            // Android class is called first. This applies to every skin change, including redraws
            // triggered by money changes.
            if (PlayerPrefs.GetString("GAMETYPE") == "AD" && PlayerPrefs.GetString("PHONE") != "233")
            {
                string type = "native";
                if (PlayerPrefs.GetString("PHONE") == "OPPO")
                {
                    type = "native";
                }

                if (PlayerPrefs.GetString("PHONE") == "VIVO")
                {
                    type = "interstitial";
                }

                AndroidJavaClass adClass = new AndroidJavaClass("edu.Ka");
                adClass.CallStatic("showKds", type, 7);

            }

            // An out-of-range index goes to the opposite end. With 6 skins, 6 becomes 0 and -1
            // becomes 5.
            if (skinNum > data.skins.Length - 1)
            {
                skinNum = 0;
            }
            if (skinNum < 0)
            {
                skinNum = data.skins.Length - 1;
            }

            // The texture is applied even for unowned skins, so they can be previewed.
            playerSkinMaterial.SetTexture("_MainTex", data.skins[skinNum].playerSkin);

            bool skinBought = data.skins[skinNum].bought;
            buySkinButton.gameObject.SetActive(!skinBought);
            // Stored before the price and money check, because both read currentIndexSkin.
            currentIndexSkin = skinNum;
            priceText.text = data.skins[currentIndexSkin].price.ToString();
            buySkinButton.interactable = CheckIfPlayerHasMoneyForBuying();
            // Only owned skins become the stored current skin, so SetInitialSkin returns to the
            // last owned choice.
            if (skinBought)
            {
                data.skinCurrentIndex = skinNum;
            }

            if (!skinBought)
            {
                // Clearing first keeps one purchase handler bound to the skin on display.
                buySkinButton.onClick.RemoveAllListeners();
                buySkinButton.onClick.AddListener(() =>
                {
                    BuySkin();
                });
            }
            return skinNum;
        }

        private void BuySkin()
        {
            if (CheckIfPlayerHasMoneyForBuying())
            {
                moneyData.Money -= data.skins[currentIndexSkin].price;
                data.skins[currentIndexSkin].bought = true;
                buySkinButton.gameObject.SetActive(false);
                // Redrawing after marking the skin bought stores it as current before the save.
                ChangeSkin(currentIndexSkin);
                saveData.Save();
                Bought?.Invoke();
            }
        }
        private bool CheckIfPlayerHasMoneyForBuying()
        {
            // Reads the price at currentIndexSkin, so the result is right only after ChangeSkin
            // has set that index.
            return moneyData.Money >= data.skins[currentIndexSkin].price;
        }

        private void SetInitialSkin()
        {
            currentIndexSkin = ChangeSkin(data.skinCurrentIndex);
        }
    }
}
