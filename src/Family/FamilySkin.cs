/*
 * Drives one tile in a character's skin picker. The tile shows the skin's sprite and ticks the
 * character's current skin. For a bought skin it offers selection; otherwise it offers purchase.
 * Selecting or buying sets the character's avatarNum to this tile's index, notifies
 * FamilyChangeSkinMenu, saves, and reopens the menu for the character so the tiles are redrawn.
 */
using VallaTra.Data;
using VallaTra.Menu;
using VallaTra.Menu.Customization;
using VallaTra.Skills;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Family
{
    public class FamilySkin : MonoBehaviour
    {
        public Image tick;
        public Image avatar;
        public Button currentSkinBtn;
        public Button buySkinBtn;
        public Text priceText;

        private SkillData.CharacterSkills character;
        /// <summary>
        /// Index into the customization skins. It is written to avatarNum and used by BuyDress to
        /// set the bought flag.
        /// </summary>
        private int thisSkinNum;
        private FamilyChangeSkinMenu familyChangeSkinMenu;
        private Skin skin;

        internal void Setup(int thisSkinNum, SkillData.CharacterSkills character, FamilyChangeSkinMenu familyChangeSkinMenu, Skin thisSkin, Skin currentSkin)
        {
            this.skin = thisSkin;
            this.character = character;
            this.thisSkinNum = thisSkinNum;
            this.familyChangeSkinMenu = familyChangeSkinMenu;
            avatar.overrideSprite = skin.skinSprite;
            tick.enabled = false;
            // Bought skins hide the buy button; the current skin only gets its tick and no select
            // handler.
            if (thisSkin.babyBought)
            {
                buySkinBtn.gameObject.SetActive(false);
                if (thisSkin == currentSkin)
                {
                    tick.enabled = true;
                } else {
                    currentSkinBtn.onClick.AddListener(() => {
                        tick.enabled = true;
                        character.avatarNum = thisSkinNum;
                        familyChangeSkinMenu.ChangedSkin(character);
                        GameData.Instance.saveData.Save();
                        familyChangeSkinMenu.OpenFor(character);
                    });
                }
            } else {
                priceText.text = skin.price.ToString();
                // Affordability is checked when the tile is built and again inside BuyDress, so a
                // click after money has dropped spends nothing.
                buySkinBtn.interactable = CheckIfPlayerHasMoneyForBuying();
                buySkinBtn.onClick.AddListener(() => {
                    BuyDress();
                    familyChangeSkinMenu.OpenFor(character);
                    familyChangeSkinMenu.ChangedSkin(character);
                    GameData.Instance.saveData.Save();
                });
            }
        }

        /// <summary>
        /// Deducts the price, marks the skin bought in the shared data and assigns it to the
        /// character; does nothing when money falls short.
        /// </summary>
        protected void BuyDress(){
            if(CheckIfPlayerHasMoneyForBuying()){
                MoneyData moneyData = GameData.Instance.moneyData;
                moneyData.Money -= GetDressPrice();
                GameData.Instance.customiztionData.skins[thisSkinNum].babyBought = true;
                buySkinBtn.gameObject.SetActive(false);
                character.avatarNum = thisSkinNum;
            }
        }

        protected bool CheckIfPlayerHasMoneyForBuying(){
            return GameData.Instance.moneyData.Money >= GetDressPrice();
        }

        protected int GetDressPrice(){
            return skin.price;
        }
    }
}
