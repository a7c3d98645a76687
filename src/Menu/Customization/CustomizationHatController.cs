/*
 * Hat version of the dress carousel. Items come from the hats array and are shown as prefab copies
 * parented to the player's head. Only an owned hat becomes the stored current hat, so browsing
 * unbought hats leaves the selection unchanged.
 */
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    public class CustomizationHatController : CustomizationDressController
    {
        [SerializeField]
        private Transform playerHead;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override bool IsBought(int hatNum)
        {
            return data.hats[hatNum].bought;
        }

        protected override void InstantiateDress(int hatNum)
        {
            // The previous hat is destroyed first, so an entry with no prefab leaves the head
            // empty.
            if (instantiatedDress != null)
                Destroy(instantiatedDress);

            if (data.hats[hatNum] != null)
                if (data.hats[hatNum].obj != null)
                {
                    instantiatedDress = Instantiate(data.hats[hatNum].obj, playerHead);
                    if (data.hats[hatNum].material != null)
                        instantiatedDress.GetComponentInChildren<MeshRenderer>().material = new Material(data.hats[hatNum].material);
                }
        }

        protected override void SetInitialDress()
        {
            currentIndexDress = ChangeDress(data.hatCurrentIndex);
        }

        protected override void BuyDress()
        {
            if (CheckIfPlayerHasMoneyForBuying())
            {
                moneyData.Money -= GetDressPrice();
                data.hats[currentIndexDress].bought = true;
                buyDressButton.gameObject.SetActive(false);
                // Redrawing after marking the hat bought hides the buy button. Through
                // SetDressAsCurrent, it also makes this hat the stored current one.
                ChangeDress(currentIndexDress);
                saveData.Save();
                if (Bought != null)
                    Bought();
            }
        }

        protected override bool CheckIfPlayerHasMoneyForBuying()
        {
            return moneyData.Money >= GetDressPrice();
        }

        protected override int GetDressPrice()
        {
            return data.hats[currentIndexDress].price;
        }

        protected override void SetDressAsCurrent(int dressNumber, bool dressBought)
        {
            if (dressBought)
            {
                data.hatCurrentIndex = dressNumber;
            }
        }

        protected override int GetDressArrayLength()
        {
            return data.hats.Length;
        }
    }
}
