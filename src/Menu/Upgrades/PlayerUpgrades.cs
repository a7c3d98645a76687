/*
 * Computes the player's energy, health, attack, food chance and gait speed values from bought
 * upgrades and skill points. It recalculates whenever an upgrade is bought or a character is added
 * to or removed from the skill list. Start caches the Player, Animal and shared data, subscribes,
 * and computes once. OnEnable and OnDisable keep those subscriptions paired across later disable
 * and enable cycles.
 */
using VallaTra.Skills;
using VallaTra.Utils;
using MalbersAnimations;
using UnityEngine;

namespace VallaTra.Menu.Upgrades
{
    using Data;

    using Game;

    public class PlayerUpgrades : MonoBehaviour
    {
        [SerializeField] private float startSpeed = 3f;
        [SerializeField] private float startLife = 20f;
        [SerializeField] private float startJetpackTime = 15f;
        [SerializeField] private float scoreMultiplier = 1f;
        [SerializeField] private float startAttackStrength = 1f;
        [SerializeField] private float startHunterChanceToGetMoreFood = 0.05f;

        /// <summary>
        /// Recomputed on every stat pass as 0.05 plus 0.2 per hunter upgrade level, so level 2
        /// gives 0.45.
        /// </summary>
        public float currentHunterChanceToGetMoreFood;

        private Animal animal;

        private UpgradeData upgrades;
        SkillData skillData;

        Player player;

        void Start()
        {
            player = GetComponent<Player>();
            animal = GetComponent<Animal>();
            upgrades = Singleton<GameData>.Instance.upgradeData;
            skillData = Singleton<GameData>.Instance.skillData;
            UpgradeController.Upgraded += CalculatePlayerStats;

            skillData.characters.Added += CalculatePlayerStats;
            skillData.characters.Removed += CalculatePlayerStats;

            CalculatePlayerStats();
        }

        private void OnEnable()
        {
            // Start subscribes the first time; an enable after a disable subscribes again.
            if (skillData == null) return;
            UpgradeController.Upgraded += CalculatePlayerStats;

            skillData.characters.Added += CalculatePlayerStats;
            skillData.characters.Removed += CalculatePlayerStats;
        }

        private void OnDisable()
        {
            UpgradeController.Upgraded -= CalculatePlayerStats;

            skillData.characters.Added -= CalculatePlayerStats;
            skillData.characters.Removed -= CalculatePlayerStats;
        }

        /// <summary>
        /// Returns without changing anything when the list holds no Player-type record, so the
        /// steps below never see a missing player.
        /// </summary>
        void CalculatePlayerStats()
        {
            SkillData.CharacterSkills playerSkills = skillData.GetPlayerStats();
            if (playerSkills == null) return;

            // Energy is 20 plus 5 per energy point, so 3 points give 35. It is refilled to that
            // maximum, which means every recalculation fully restores energy.
            player.MaxEnergy = 20 + playerSkills.EnergySkillPoints * 5f;
            player.Energy = player.MaxEnergy;

            var babies = skillData.GetCharsOfType(SkillData.CharType.Baby);
            var consorts = skillData.GetCharsOfType(SkillData.CharType.Consort);

            // Each baby's and each consort's attack points, not their life points, add one health
            // apiece to the player; empty or null lists add nothing.
            float babyBonusHealth = 0f;
            if (babies != null && babies.Count > 0)
            {
                for (int i = 0; i < babies.Count; i++)
                {
                    babyBonusHealth += babies[i].AttackSkillPoints;
                }
            }

            float consortBonusHealth = 0f;
            if (consorts != null && consorts.Count > 0)
            {
                for (int i = 0; i < consorts.Count; i++)
                {
                    consortBonusHealth += consorts[i].AttackSkillPoints;
                }
            }

            // Example: start life 20, life upgrade level 2, 1 life point, and one baby with 2
            // attack points give 20 + 4 + 5 + 2 = 31. Health is then refilled to that maximum.
            player.MaxHealth = startLife + upgrades.GetUpgradeByName("lifeUpgradeName").CurrentUpgradeLevel * 2 + playerSkills.LifeSkillPoints * 5f + babyBonusHealth + consortBonusHealth;
            player.Health = player.MaxHealth;

            currentHunterChanceToGetMoreFood = startHunterChanceToGetMoreFood + upgrades.GetUpgradeByName("hunterUpgrName").CurrentUpgradeLevel * 0.2f;

            // Attack is 1 plus 0.5 per power upgrade level and 0.5 per attack point, so level 2
            // and 1 point give 2.5.
            animal.attackStrength = startAttackStrength + upgrades.GetUpgradeByName("powerUpgrName").CurrentUpgradeLevel * 0.5f + playerSkills.AttackSkillPoints * 0.5f;

            float upBonus = upgrades.GetUpgradeByName("runnerUpgrName").CurrentUpgradeLevel * 0.1f;

            // Walk, trot and run all get the same value, 0.2 per energy point plus 0.1 per runner
            // level; 2 points and runner level 3 give 0.7.
            animal.walkSpeed.position = playerSkills.EnergySkillPoints * 0.2f + upBonus;
            animal.trotSpeed.position = playerSkills.EnergySkillPoints * 0.2f + upBonus;
            animal.runSpeed.position = playerSkills.EnergySkillPoints * 0.2f + upBonus;
        }
    }
}
