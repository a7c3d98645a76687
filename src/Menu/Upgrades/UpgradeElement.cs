/*
 * Drives one row of the upgrade list. SetupUpgrade stores the UpgradeInfo, then fills the
 * localized name and description, price, sprite and a row of level pips. The buy button is enabled
 * by the current balance. Its click applies the upgrade, which charges the money and saves the
 * levels, and then asks the controller to rebuild the whole list.
 */
using System.Collections;
using System.Collections.Generic;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Upgrades
{
    public class UpgradeElement : MonoBehaviour
    {
        [SerializeField] private Image avatar;
        [SerializeField] private Text priceText;
        [SerializeField] private Button buyButton;
        [SerializeField] private Text nameText;
        [SerializeField] private Text descriptionText;
        [Space]
        [SerializeField] private Transform indicatorContainer;
        [SerializeField] private GameObject indicatorPrefab;
        

        private UpgradeData.UpgradeInfo element;
        private List<GameObject> indicatorElements = new List<GameObject>();

        public UpgradeController upgradeControllerRef;
        
        private void SetUpgradeName(string upgradeName)
        {
            nameText.text = Singleton<LocalizationService>.Instance.GetTextByKey(upgradeName);
        }
        
        private void SetUpgradeDescription(string description)
        {
            descriptionText.text = Singleton<LocalizationService>.Instance.GetTextByKey(description);
        }

        private void SetPriceForUpgrade(int price)
        {
            priceText.text = price.ToString();
            // Reflects the balance only at setup; later money changes rebuild the row through the
            // controller.
            buyButton.interactable = UpgradeController.CanPlayerBuyUpgrade(element);
            // Clears earlier listeners so a repeated setup does not stack purchase handlers.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(() =>
            {
                ApplyUpgrade(element);
                upgradeControllerRef.FillContainerWithData();
            });
        }

        public void ApplyUpgrade(UpgradeData.UpgradeInfo info)
        {
            // Buys only below the maximum level and when affordable.
            if (info.MaxUpgradeLevel > info.CurrentUpgradeLevel && UpgradeController.CanPlayerBuyUpgrade(info))
            {
                // Read before the increment, because Price depends on the level. At start price
                // 100, buying at level 1 costs 260; reading after the increment would charge 540.
                int price = info.Price;
                info.CurrentUpgradeLevel++;
                UpgradeController.Buy(price);
                UpgradeController.Save();
            }
        }

        private void SetAvatar(Sprite sprite)
        {
            avatar.overrideSprite = sprite;
        }

        /// <summary>
        /// One pip per maximum level, with the "Enabled" child shown on the first activatedElements
        /// pips: level 2 of 5 lights 2 of 5. Each indicator prefab needs a child named "Enabled",
        /// or Find returns null.
        /// </summary>
        private void SetIndicator(int activatedElements, int allElements)
        {
            for (int i = 0; i < indicatorElements.Count; i++)
            {
                Destroy(indicatorElements[i]);
            }
            indicatorElements.Clear();
            
            for (int i = 0; i < allElements; i++)
            {
                var indicatorEl = Instantiate(indicatorPrefab, indicatorContainer, false);

                indicatorElements.Add(indicatorEl);
                var transformIndicatorEl = indicatorEl.transform.Find("Enabled");
                transformIndicatorEl.gameObject.SetActive(i < activatedElements);
            }
            StartCoroutine(KostilFillIndicator());
        }

        /// <summary>
        /// After one frame, turns the container's HorizontalLayoutGroup width control on and
        /// straight back off, so the layout is marked for another pass.
        /// </summary>
        IEnumerator KostilFillIndicator()
        {
            yield return null;
            indicatorContainer.GetComponent<HorizontalLayoutGroup>().childControlWidth = true;
            indicatorContainer.GetComponent<HorizontalLayoutGroup>().childControlWidth = false;
            
        }

        public void SetupUpgrade(UpgradeData.UpgradeInfo element)
        {
            // Stored first, because the price setup and its click handler read this field.
            this.element = element;
            
            SetUpgradeName(element.Name);
            SetUpgradeDescription(element.Description);
            SetPriceForUpgrade(element.Price);
            SetAvatar(element.Sprite);
            SetIndicator(element.CurrentUpgradeLevel, element.MaxUpgradeLevel);
        }
    }
}
