/*
 * Builds a skin picker for one family character, with one element per skin in the customization
 * data. It also refreshes that character's displayed mate after a skin change.
 */
using System.Collections.Generic;
using VallaTra.Data;
using VallaTra.Menu.Customization;
using VallaTra.Skills;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Family
{
    public class FamilyChangeSkinMenu : MonoBehaviour
    {
        public GameObject familyGameobject, familySkinElementPrefab;
        public Transform container;
        List<GameObject> familyElements;

        void Awake()
        {
            familyElements = new List<GameObject>();
        }

        public void OpenFor(SkillData.CharacterSkills character)
        {
            if (!familyGameobject.activeInHierarchy)
            {
                return;
            }

            // Elements from the previous opening are destroyed first, so reopening never stacks a
            // second set.
            for (int i = 0; i < familyElements.Count; i++)
            {
                Destroy(familyElements[i]);
            }
            familyElements.Clear();

            for (int i = 0; i < Singleton<GameData>.Instance.customiztionData.skins.Length; i++)
            {
                GameObject element = Instantiate(familySkinElementPrefab, container, false);
                familyElements.Add(element);
                FamilySkin elementSkin = element.GetComponent<FamilySkin>();

                // The character's current skin comes from its avatarNum and is the same for every
                // element; each element also gets its own index and skin.
                var charActived = Singleton<GameData>.Instance.customiztionData.skins[character.avatarNum];

                elementSkin.Setup(i, character, this, Singleton<GameData>.Instance.customiztionData.skins[i], charActived);
            }

        }

        internal void ChangedSkin(SkillData.CharacterSkills character)
        {
            CustomizationMate[] mates = FindObjectsOfType<CustomizationMate>();
            for (int i = 0; i < mates.Length; i++)
            {
                // Only the first CustomizationMate whose character equals the given one is set up
                // again.
                if (mates[i].character == character)
                {
                    mates[i].Setup(mates[i].character);
                    break;
                }
            }
        }
    }
}
