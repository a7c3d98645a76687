/*
 * Creates family members for the player and stores them in SkillData. A Consort in range shows the
 * make-family button through ActivateButtonMakeFamily. Pressing it adds a consort of the opposite
 * gender to the player's, reports success, converts the remembered Consort object and saves.
 * MakeBaby adds a child of random gender and has the FamilySpawner place it. Names come from
 * localization keys and are retried until no existing character has that name.
 */
using System;
using System.Linq;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Family
{
    public class FamilyController : MonoBehaviour
    {
        public FamilySpawner familySpawner;
        public GUITextFadeOut message;
        public Button makeFamily;

        /// <summary>
        /// Localization keys, not display names; FindName looks each one up through
        /// LocalizationService.
        /// </summary>
        private string[] femaleNames = new string[]
        {
            "female1",
            "female2",
            "female3",
            "female4",
            "female5",
            "female6",
            "female7",
            "female8",
            "female9",
            "female10",
            "female11",
            "female12",
            "female13",
            "female14",
            "female15",
            "female16",
            "female17",
            "female18",
            "female19",
            "female20",
        };


        private string[] maleNames = new string[]
        {
            "male1",
            "male2",
            "male3",
            "male4",
            "male5",
            "male6",
            "male7",
            "male8",
            "male9",
            "male10",
            "male11",
            "male12",
            "male13",
            "male14",
            "male15",
            "male16",
            "male17",
            "male18",
            "male19",
            "male20",
        };

        private Consort probableConsort;

        internal void ActivateButtonMakeFamily(bool show, Consort consort = null)
        {
            if (consort != null)
            {
                // A null consort leaves the stored one in place, so hiding the button keeps the
                // last candidate.
                probableConsort = consort;
            }

            makeFamily.gameObject.SetActive(show);
        }

        private SkillData skillData;
        private SaveData saveData;

        private void Start()
        {
            skillData = Singleton<GameData>.Instance.skillData;
            saveData = Singleton<GameData>.Instance.saveData;

            // The button handler saves whether or not a consort was added.
            makeFamily.onClick.AddListener(() =>
            {
                var consort = AddConsort();
                if (consort != null)
                {
                    message.WriteRealtime(Singleton<LocalizationService>.Instance.GetTextByKey("successMakeFamily"));
                    if (probableConsort != null)
                    {
                        probableConsort.MakeFamilyConsort(consort);
                    }
                }
                Singleton<GameData>.Instance.saveData.Save();
            });
        }

        public SkillData.CharacterSkills AddConsort()
        {
            ActivateButtonMakeFamily(false);
            // Only one consort is allowed; if one exists this returns null, and the click handler
            // then skips the message and the conversion.
            if (skillData.HasNoCosort)
            {
                var playerGender = skillData.GetPlayerStats().gender;
                // A Female player gets a Male consort; any other player gender gets a Female one.
                var gender = playerGender == SkillData.Gender.Female ? SkillData.Gender.Male : SkillData.Gender.Female;
                var consortName = FindName(gender);

                var consort = new SkillData.CharacterSkills(consortName, SkillData.CharType.Consort, gender);
                skillData.characters.Add(consort);
                saveData.Save();
                return consort;
            }
            return null;
        }

        private string FindName(SkillData.Gender gender)
        {
            if (gender == SkillData.Gender.Male)
            {
                string name;
                do
                {
                    // Picks random keys until the localized name matches no existing character's
                    // Name; integer Random.Range excludes the upper bound, so every index of the
                    // array can come up.
                    name = Singleton<LocalizationService>.Instance.GetTextByKey(maleNames[UnityEngine.Random.Range(0, maleNames.Length)]);
                } while (skillData.characters.Any(i => i.Name == name));

                return name;
            }
            else
            {
                string name;
                do
                {
                    name = Singleton<LocalizationService>.Instance.GetTextByKey(femaleNames[UnityEngine.Random.Range(0, femaleNames.Length)]);
                } while (skillData.characters.Any(i => i.Name == name));

                return name;
            }
        }

        internal void MakeBaby()
        {
            var gender = skillData.GetPlayerStats().gender;
            // Random.Range over floats includes both ends, so a value above 0.5 gives a boy and
            // anything else a girl, close to even odds.
            var genderOfBaby = UnityEngine.Random.Range(0f, 1f) > 0.5f ? SkillData.Gender.Male : SkillData.Gender.Female;
            var babyName = FindName(genderOfBaby);

            var baby = new SkillData.CharacterSkills(babyName, SkillData.CharType.Baby, genderOfBaby);
            skillData.characters.Add(baby);
            saveData.Save();

            // The baby is added and saved before the spawner is asked to place it.
            familySpawner.SpawnBaby(baby);
            Singleton<GameData>.Instance.saveData.Save();
        }

    }
}
