/*
 * Base for a carousel that previews one item at a time from an item array and lets the player buy
 * it. Awake caches the customization, money and save data from GameData, wires the left and right
 * buttons, and lets the subclass show its starting item. Every index change goes through
 * ChangeDress. It wraps the index, asks the subclass to spawn, price and record the item, and
 * shows the buy button only for unowned items. Refresh ties the carousel to its menu: while the
 * menu is open, money changes redraw the item; on close, the stored item comes back.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using VallaTra.Data;
using VallaTra.Utils;
using System;

namespace VallaTra.Menu.Customization
{
    public abstract class CustomizationDressController : MonoBehaviour
    {
        [SerializeField]
        protected Button rightButtonChangeDress;
        [SerializeField]
        protected Button leftButtonChangeDress;
        [SerializeField]
        protected Button buyDressButton;
        [SerializeField]
        protected Text dressPriceText;

        protected CustomizationData data;
        protected MoneyData moneyData;
        protected SaveData saveData;
        public Action Bought;

        protected int currentIndexDress;
        protected GameObject instantiatedDress;
        /// <summary>
        /// True only while the menu is open. It gates RedrawItems, so money changes are ignored
        /// while the menu is closed.
        /// </summary>
        protected bool updateDress;

        /// <summary>
        /// Uses the same wrap rule as ChangeDress but does not change the field. With 4 items, 4
        /// reads as 0 and -1 reads as 3.
        /// </summary>
        public int CurrentDressIndex
        {
            get
            {
                int returnValue = currentIndexDress;
                if (returnValue > GetDressArrayLength() - 1)
                {
                    returnValue = 0;
                }
                if (returnValue < 0)
                {
                    returnValue = GetDressArrayLength() - 1;

                }
                return returnValue;
            }
        }

        protected abstract bool IsBought(int dressNumber);
        protected abstract void InstantiateDress(int dressNumber);
        protected abstract void SetInitialDress();
        protected abstract void BuyDress();
        protected abstract bool CheckIfPlayerHasMoneyForBuying();
        protected abstract int GetDressPrice();
        protected abstract void SetDressAsCurrent(int dressNumber, bool dressBought);
        protected abstract int GetDressArrayLength();
        protected virtual void Awake()
        {
            data = Singleton<GameData>.Instance.customiztionData;
            moneyData = Singleton<GameData>.Instance.moneyData;
            saveData = Singleton<GameData>.Instance.saveData;

            SetChangeDressButtons();
            SetInitialDress();

            moneyData.MoneyChanged += RedrawItems;

            updateDress = false;
        }

        private void RedrawItems()
        {
            if (updateDress)
                ChangeDress(currentIndexDress);
        }

        private void OnDestroy()
        {
            moneyData.MoneyChanged -= RedrawItems;
        }
        private void SetChangeDressButtons()
        {
            // The field is first stepped by one, then overwritten with the wrapped index that
            // ChangeDress returns.
            rightButtonChangeDress.onClick.AddListener(() => { currentIndexDress = ChangeDress(++currentIndexDress); });
            leftButtonChangeDress.onClick.AddListener(() => { currentIndexDress = ChangeDress(--currentIndexDress); });
        }

        protected int ChangeDress(int dressNumber)
        {

            // When the GAMETYPE preference is "AD" and PHONE is not "233", a static method on an
            // Android class is called with a type string and 7. This happens before every dress
            // change, including the one made from Awake.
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

                using (AndroidJavaClass adClass = new AndroidJavaClass("edu.Ka"))
                {
                    adClass.CallStatic("showKds", type, 7);
                }

            }

            // An out-of-range value jumps to the opposite end; it is not taken modulo the length.
            // With 4 items, 9 becomes 0 and -5 becomes 3.
            if (dressNumber > GetDressArrayLength() - 1)
            {
                dressNumber = 0;
            }
            if (dressNumber < 0)
            {
                dressNumber = GetDressArrayLength() - 1;
            }

            InstantiateDress(dressNumber);

            bool dressBought = IsBought(dressNumber);
            buyDressButton.gameObject.SetActive(!dressBought);
            // The index is stored before the price and money check, because subclasses read the
            // price at currentIndexDress.
            currentIndexDress = dressNumber;
            dressPriceText.text = GetDressPrice().ToString();
            buyDressButton.interactable = CheckIfPlayerHasMoneyForBuying();
            SetDressAsCurrent(dressNumber, dressBought);

            if (!dressBought)
            {
                // Clearing first keeps a single purchase handler bound to the item now on display.
                buyDressButton.onClick.RemoveAllListeners();
                buyDressButton.onClick.AddListener(() =>
                {
                    BuyDress();
                    Singleton<GameData>.Instance.saveData.Save();
                });
            }
            return dressNumber;
        }

        internal void Refresh(bool open)
        {
            if (open)
            {
                updateDress = true;
                RedrawItems();
            }
            else
            {
                // Closing reloads the stored current dress, so an unbought preview does not stay
                // on the model.
                SetInitialDress();
                updateDress = false;
            }
        }
    }
}
