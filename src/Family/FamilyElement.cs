/*
 * Builds one row of the family panel for a single character record. Setup fills the name field,
 * avatar, gender icon, skill counts and level/XP text, then wires each button to act on that
 * record and the shared GameData. Handlers that change data ask the owning FamilyInfoController to
 * Refresh, which destroys and recreates every row, so a row is never updated in place. Setup also
 * subscribes to the record's LevelChanged event, and OnDisable removes that subscription when the
 * row goes away.
 */
using System;
using System.Linq;
using VallaTra.Data;
using VallaTra.Skills;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Family
{
    public class FamilyElement : MonoBehaviour
    {
        public InputField nameInput;
        public RawImage avatar;
        public GameObject maleGameObject;
        public GameObject femaleGameObject;
        [Space]
        public Text nameText;
        public Text availableSkillPtsText;
        public Text attackSkillPtsText;
        public Text energySkillPtsText;
        public Text lifeSkillPtsText;
        public Text currentLevelText;
        public Text xpToGetNextLvlText;
        [Space]
        public Button makeBabyBtn;
        [Space]
        public Button feedBtn;
        [Space]
        public Button addAttackSkillBtn;
        [Space]
        public Button addEnergySkillBtn;
        [Space]
        public Button addLifeSkillBtn;
        [Space]
        public Button changeSkinBtn;
        [Space]
        public Texture2D cosortAvatar;
        [Space]
        public Texture2D babyAvatar;
        /// <summary>
        /// The record this row shows and edits. Setup must run before the row is disabled, because
        /// OnDisable reads it.
        /// </summary>
        private SkillData.CharacterSkills character;
        private FamilyInfoController controller;

        public void Setup(FamilyInfoController controller, SkillData.CharacterSkills character)
        {
            this.controller = controller;
            this.character = character;
            SetName(character.Name);
            SetAvatar(character);
            SetGender(character.gender);
            SetSkills(character);
            SetXpStats(character);
            SetMakingBaby(character);
            SetSkin(character);
            // A level change on the record rebuilds the whole panel through Resetup; OnDisable
            // removes this handler again.
            this.character.LevelChanged += Resetup;
        }

        /// <summary>
        /// Player rows hide the skin button; every other row opens the skin picker for its own
        /// record through the controller.
        /// </summary>
        private void SetSkin(SkillData.CharacterSkills character)
        {
            if (character.charType == SkillData.CharType.Player)
            {
                changeSkinBtn.gameObject.SetActive(false);
                return;
            }
            changeSkinBtn.onClick.AddListener(() => {
                controller.ChangeSkinFor(character);
            });
        }

        private void OnDisable() {
            character.LevelChanged -= Resetup;
        }

        /// <summary>
        /// Only consort rows keep the make-baby button. A click makes a baby only if the player
        /// level is high enough for the next child: above 2, 5, 9 or 19 for the 1st to 4th child.
        /// With 1 child at level 6, the first test fails (1 is not &lt; 1) and the second passes,
        /// so the click calls MakeBaby. At level 5 all four tests fail, so the click reports an
        /// error instead.
        /// </summary>
        private void SetMakingBaby(SkillData.CharacterSkills character)
        {
            if (character.charType == SkillData.CharType.Consort)
            {
                // Both values are read once here and captured by the click handlers; the rebuild
                // after each action computes them again.
                int childCount = GameData.Instance.skillData.GetCharsOfType(SkillData.CharType.Baby).Count;
                int playerLvl = GameData.Instance.skillData.GetPlayerStats().Level;
                bool haveEnoughLvl = false;
                if(childCount < 1 && playerLvl > 2)
                { 
                    haveEnoughLvl = true;
                } else if(childCount < 2 && playerLvl > 5)
                {
                    haveEnoughLvl = true;
                } else if (childCount < 3 && playerLvl > 9)
                {
                    haveEnoughLvl = true;
                } else if (childCount < 4 && playerLvl > 19)
                {
                    haveEnoughLvl = true;
                } else 
                {
                    haveEnoughLvl = false;
                }

                // More than four babies hides the button outright. With exactly four, every level
                // test above fails, so a click only reports the error.
                if(childCount > 4)
                    makeBabyBtn.gameObject.SetActive(false);

                if (haveEnoughLvl)
                {
                    makeBabyBtn.onClick.AddListener(() => {
                        controller.MakeBaby();
                        // Rebuilds the panel so the new baby appears and the limits above are
                        // checked again; Resetup ignores the argument.
                        Resetup(0);
                    });
                } else {
                    makeBabyBtn.onClick.AddListener(() => {
                        controller.ErrorMakingBaby(childCount, playerLvl);
                    });
                }
                return;
            }
            makeBabyBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the level and a "current/needed" XP label. Each feed click spends one food, adds
        /// 10 XP to this record, rebuilds the panel and saves. The button is hidden for the player
        /// and disabled when food is 0 or less at build time.
        /// </summary>
        private void SetXpStats(SkillData.CharacterSkills character)
        {
            currentLevelText.text = character.Level.ToString();
            xpToGetNextLvlText.text = character.CurrentXp + "/" +
                                      character.NeedXpForLevelUp;
            feedBtn.interactable = GameData.Instance.moneyData.Food > 0;
            feedBtn.gameObject.SetActive(character.charType != SkillData.CharType.Player);
            feedBtn.onClick.AddListener(() => {
                GameData.Instance.moneyData.Food -= 1;
                character.AddXp(10);
                Resetup(character.Level);
                GameData.Instance.saveData.Save();
            });
        }

        /// <summary>
        /// Handles both LevelChanged and local actions. The level argument is not used; the
        /// controller rebuilds all rows, which destroys this one.
        /// </summary>
        private void Resetup(int level) {
            controller.Refresh();
        }

        /// <summary>
        /// The three skill buttons are enabled and wired only while unspent points remain. Each
        /// click spends one point on its skill, rebuilds the panel, saves, and asks the scene's
        /// UpgradeController to apply upgrades at once.
        /// </summary>
        private void SetSkills(SkillData.CharacterSkills character)
        {
            availableSkillPtsText.text = character.SkillPointsAvailable.ToString();
            attackSkillPtsText.text = character.AttackSkillPoints.ToString();
            energySkillPtsText.text = character.EnergySkillPoints.ToString();
            lifeSkillPtsText.text = character.LifeSkillPoints.ToString();

            bool interactable = character.SkillPointsAvailable > 0;
            addAttackSkillBtn.interactable = interactable;
            addLifeSkillBtn.interactable = interactable;
            addEnergySkillBtn.interactable = interactable;

            if (interactable)
            {
                addEnergySkillBtn.onClick.AddListener(() =>
                {
                    character.AddSkillPoint(SkillData.Skill.Energy);
                    controller.Refresh();
                    GameData.Instance.saveData.Save();
                    // The scene is searched for the UpgradeController on every click rather than
                    // once.
                    GameObject.FindObjectOfType<Menu.Upgrades.UpgradeController>().ForceUpgrade();
                });
                addLifeSkillBtn.onClick.AddListener(() =>
                {
                    character.AddSkillPoint(SkillData.Skill.Life);
                    controller.Refresh();
                    GameData.Instance.saveData.Save();
                    GameObject.FindObjectOfType<Menu.Upgrades.UpgradeController>().ForceUpgrade();
                });
                addAttackSkillBtn.onClick.AddListener(() =>
                {
                    character.AddSkillPoint(SkillData.Skill.Attack);
                    controller.Refresh();
                    GameData.Instance.saveData.Save();
                    GameObject.FindObjectOfType<Menu.Upgrades.UpgradeController>().ForceUpgrade();
                });
            }
        }

        /// <summary>
        /// Shows exactly one of the two gender icons for Male or Female; any other value hides
        /// both.
        /// </summary>
        private void SetGender(SkillData.Gender gender)
        {
            maleGameObject.SetActive(gender == SkillData.Gender.Male);
            femaleGameObject.SetActive(gender == SkillData.Gender.Female);
        }

        /// <summary>
        /// The player's picture comes from the scene's PlayerCustomization texture. Other
        /// characters use the sprite texture of the skin at their avatarNum index in the
        /// customization data.
        /// </summary>
        private void SetAvatar(SkillData.CharacterSkills character)
        {
            if(character.charType == SkillData.CharType.Player)
                avatar.texture = GameObject.FindObjectOfType<Menu.Customization.PlayerCustomization>().playerTexture;
            else
                avatar.texture = GameData.Instance.customiztionData.skins[character.avatarNum].skinSprite.texture;
        }

        /// <summary>
        /// The name is checked when editing ends. It must pass both the length and uniqueness
        /// checks; each failed check appends its localized message. On any failure the input
        /// reverts to the stored name and the controller shows the combined text. On success the
        /// record and the label take the new name.
        /// </summary>
        private void SetName(string name)
        {
            nameInput.text = name;
            nameInput.onEndEdit.AddListener(s => {
               bool valid = ValidateNameLength(s);
               bool unique = ValidateIdenticalNames(s);
               string errMessage = string.Empty;
               if(!valid){
                   errMessage += Singleton<LocalizationService>.Instance.GetTextByKey("charNameTooShort");
               }
               if(!unique){
                   errMessage += Singleton<LocalizationService>.Instance.GetTextByKey("charIdenticalName");
               }
               if(valid && unique){
                   character.Name = s;
                   nameText.text = s;
               } else {
                   nameInput.text = character.Name;
                   controller.ErrorChangingName(character, s, errMessage);
               }
            });
        }

        /// <summary>
        /// The name counts as unique when no record has it, or when the only match is this row's
        /// own record, so re-entering the current name passes. Two or more matches always fail.
        /// </summary>
        private bool ValidateIdenticalNames(string s)
        {
            var identicals = GameData.Instance.skillData.characters.FindAll(c => c.Name == s);
            return identicals.Count < 1 || (identicals.Count == 1 && identicals.First() == character);
        }

        /// <summary>
        /// Needs more than one character: "A" fails and "Al" passes. Spaces count toward the
        /// length.
        /// </summary>
        private bool ValidateNameLength(string s)
        {
            return s.Length > 1;
        }
    }
}
