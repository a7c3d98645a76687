/*
 * Stores each character's level, experience and skill point spending in an observable list on a
 * ScriptableObject, with lookups by character type. A CharacterSkills record levels up when added
 * experience reaches a threshold taken from a fixed table, and each level gives one unspent skill
 * point. AddSkillPoint later moves that point into life, energy or attack. Records raise events on
 * level, experience and skill point changes so views and stat calculators can refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VallaTra.Skills
{
    [CreateAssetMenu(fileName = "Skill Data", menuName = "Data/Skill Data", order = 4)]
    public class SkillData : ScriptableObject
    {
        /// <summary>
        /// Save data replaces this shared list on load; stat calculators listen to its Added and
        /// Removed notifications.
        /// </summary>
        public Utils.ObservableList<CharacterSkills> characters;

        /// <summary>
        /// Number of entries in LevelXpTable; at this level and above, thresholds come from a
        /// linear formula instead of the table.
        /// </summary>
        private const int MAX_LEVEL_DETERMINED_IN_TABLE = 20;

        [Serializable]
        public class CharacterSkills
        {
            public event Action<int> LevelChanged;
            public event Action XpChanged;
            public event Action SkillPointsChanged;

            [SerializeField]
            private string name;
            [SerializeField]
            private int skillPointsAvailable;
            [SerializeField]
            private int skillLifePoints;
            [SerializeField]
            private int skillEnergyPoints;
            [SerializeField]
            private int skillAttackPoints;
            [SerializeField]
            private int level;
            [SerializeField]
            private int currentXp;
            public CharType charType;
            public Gender gender;
            public int avatarNum;

            /// <summary>
            /// New characters start at level 1 with no experience, skill points or avatar number.
            /// </summary>
            public CharacterSkills(string name, CharType type, Gender gender) : this(0, name, 0, 0, 0, 0, 1, 0, type, gender)
            {
            }

            /// <summary>
            /// The positional arguments pass attack before energy, which matches the order of the
            /// main constructor's parameters.
            /// </summary>
            public CharacterSkills(CharacterSkills other) : this
            (
                other.avatarNum,
                other.name,
                other.skillPointsAvailable,
                other.skillLifePoints,
                other.skillAttackPoints,
                other.skillEnergyPoints,
                other.level,
                other.currentXp,
                other.charType,
                other.gender
            )
            {
            }

            public CharacterSkills(int avatarNum, string name, int skillAvailable, int skillLife, int skillAttack, int skillEnergy, int level, int currentXp, CharType charType = CharType.Player, Gender gender = Gender.Male)
            {
                this.avatarNum = avatarNum;
                this.name = name;
                this.skillPointsAvailable = skillAvailable;
                this.skillLifePoints = skillLife;
                this.skillAttackPoints = skillAttack;
                this.skillEnergyPoints = skillEnergy;
                this.level = level;
                this.currentXp = currentXp;
                this.charType = charType;
                this.gender = gender;
            }

            public string Name
            {
                get => name;
                set => name = value;
            }

            public int Level => level;
            public int CurrentXp => currentXp;

            /// <summary>
            /// The threshold is indexed by the current level, so level 1 needs 100 (index 1), not
            /// 50. From level 20 on it is 6900 times (level - 18), so level 20 needs 13800 and
            /// level 21 needs 20700.
            /// </summary>
            public int NeedXpForLevelUp
            {
                get
                {
                    if (level < MAX_LEVEL_DETERMINED_IN_TABLE)
                        return LevelXpTable[level];
                    return LevelXpTable[MAX_LEVEL_DETERMINED_IN_TABLE - 1] + (level - MAX_LEVEL_DETERMINED_IN_TABLE + 1) * LevelXpTable[MAX_LEVEL_DETERMINED_IN_TABLE - 1];
                }
            }

            /// <summary>
            /// Amounts of zero or less are ignored and raise no events. A call gains at most one
            /// level because the old threshold is subtracted before level++. At level 1, adding 300
            /// gives 300 - 100 = 200 XP at level 2, which is already past its 150 threshold and is
            /// only checked again on the next call.
            /// </summary>
            public void AddXp(int xp)
            {
                if (xp > 0)
                {
                    currentXp += xp;
                    if (currentXp >= NeedXpForLevelUp)
                    {
                        currentXp -= NeedXpForLevelUp;
                        level++;
                        skillPointsAvailable += 1;
                        LevelChanged?.Invoke(level);
                    }

                    XpChanged?.Invoke();
                }
            }

            public int SkillPointsAvailable => skillPointsAvailable;
            public int AttackSkillPoints => skillAttackPoints;
            public int EnergySkillPoints => skillEnergyPoints;
            public int LifeSkillPoints => skillLifePoints;

            public void AddSkillPoint(Skill skill)
            {
                // With no points available nothing changes and no event fires.
                if (skillPointsAvailable < 1)
                    return;

                switch (skill)
                {
                    case Skill.Life:
                        skillLifePoints += 1;
                        break;
                    case Skill.Energy:
                        skillEnergyPoints += 1;
                        break;
                    case Skill.Attack:
                        skillAttackPoints += 1;
                        break;
                }

                skillPointsAvailable -= 1;
                SkillPointsChanged?.Invoke();
            }
        }

        private static int[] LevelXpTable =
        {
            50,
            100,
            150,
            225,
            290,
            390,
            500,
            640,
            780,
            1000,
            1200,
            1600,
            1900,
            2300,
            2700,
            3200,
            3800,
            4500,
            5500,
            6900
        };

        /// <summary>
        /// Filters the shared list by charType; stat code adds up the attack points of the babies
        /// and consorts it returns.
        /// </summary>
        public List<CharacterSkills> GetCharsOfType(CharType type)
        {
            return characters.FindAll(t => t.charType == type);
        }


        /// <summary>
        /// Returns the first Player-type record, or null when there is none; the stat calculation
        /// checks for that null before using it.
        /// </summary>
        public CharacterSkills GetPlayerStats()
        {
            return characters.FirstOrDefault(t => t.charType == CharType.Player);
        }

        /// <summary>
        /// True when no Consort-type record is in the list.
        /// </summary>
        public bool HasNoCosort => characters.FirstOrDefault(i => i.charType == CharType.Consort) == null;

        public enum Gender
        {
            Male,
            Female
        }

        public enum Skill
        {
            Life,
            Energy,
            Attack
        }
        
        public enum CharType
        {
            Player,
            Consort,
            Baby
        }
    }
}
