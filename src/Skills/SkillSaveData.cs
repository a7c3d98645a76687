/*
 * Moves character skill records between the shared SkillData asset and a plain serializable list.
 * Load and LoadDefault replace the asset's observable list with a new one; LoadDefault seeds it
 * with a single male record of type Player. Save rebuilds the list from copies of each current
 * record.
 */
using System;
using VallaTra.Data;
using VallaTra.Utils;

namespace VallaTra.Skills
{
    [Serializable]
    public class SkillSaveData : ISavable
    {
        public System.Collections.Generic.List<SkillData.CharacterSkills> characters;

        public SkillData Data => Singleton<GameData>.Instance.skillData;

        public void Load()
        {
            Data.characters = new ObservableList<SkillData.CharacterSkills>();
            Data.characters.AddRange(characters);
        }

        public void LoadDefault()
        {
            Data.characters = new ObservableList<SkillData.CharacterSkills>();
            Data.characters.Add(new SkillData.CharacterSkills("Player", SkillData.CharType.Player, SkillData.Gender.Male));
        }

        public void Save()
        {
            // Copies are stored instead of the live records, so later play leaves this snapshot
            // unchanged until the next Save.
            characters = new System.Collections.Generic.List<SkillData.CharacterSkills>();
            for (var i = 0; i < Data.characters.Count; i++)
            {
                characters.Add(new SkillData.CharacterSkills(this.Data.characters[i]));
            }
        }
    }
}
