/*
 * Routes experience points to skill records. Start caches the Player-type entry of the shared
 * SkillData, AddXpToPlayer forwards to that entry, and AddXpToCharacter forwards to whichever
 * record is passed. AddXpToPlayer relies on Start having already run.
 */
using VallaTra.Data;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Skills
{
    public class SkillController : MonoBehaviour
    {
        private SkillData skills;
        private SkillData.CharacterSkills playerSkills;

        private void Start()
        {
            skills = Singleton<GameData>.Instance.skillData;
            playerSkills = skills.GetPlayerStats();
        }

        public void AddXpToPlayer(int xpPoints)
        {
            playerSkills.AddXp(xpPoints);
        }

        public void AddXpToCharacter(SkillData.CharacterSkills character, int xpPoints)
        {
            character.AddXp(xpPoints);
        }
    }
}
