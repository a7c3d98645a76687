/*
 * Applies one character's skill points and the shared upgrades to a companion's health, damage and
 * gait speeds. Setup binds the record, computes the stats, subscribes to the record's skill point
 * changes and to upgrade purchases, and passes the record to CustomizationMate. OnEnable and
 * OnDisable keep those subscriptions paired once Setup has run.
 */
using VallaTra.Data;
using VallaTra.Family;
using VallaTra.Utils;
using MalbersAnimations;

namespace VallaTra.Skills
{
    using VallaTra.Menu.Upgrades;
    using VallaTra.Menu.Customization;
    using UnityEngine;

    public class SkillUpgrade : MonoBehaviour
    {
        public SkillData.CharacterSkills skills;

        private bool setuped;

        public void Setup(SkillData.CharacterSkills skills)
        {
            // Later calls are ignored, which prevents double subscription and rebinding to a
            // different record.
            if (setuped) return;

            this.skills = skills;
            skills.SkillPointsChanged += SetupUpgrades;
            SetupUpgrades();
            setuped = true;

            UpgradeController.Upgraded += SetupUpgrades;
            GetComponent<CustomizationMate>().Setup(skills);
        }

        private void OnEnable()
        {
            // Setup subscribes the first time; once set up, an enable subscribes again.
            if (!setuped) return;
            skills.SkillPointsChanged += SetupUpgrades;
            UpgradeController.Upgraded += SetupUpgrades;
        }

        private void OnDisable()
        {
            if (skills != null)
                skills.SkillPointsChanged -= SetupUpgrades;

            UpgradeController.Upgraded -= SetupUpgrades;
        }

        private void SetupUpgrades()
        {
            // Adds a ConsortFamily the first time when the object has none, so the stat fields
            // below always have a target.
            var consort = GetComponent<ConsortFamily>();
            if (consort == null)
            {
                consort = gameObject.AddComponent<ConsortFamily>();
            }

            UpgradeData data = Singleton<GameData>.Instance.upgradeData;

            // Health is 30 plus 5 per life point plus 2 per life upgrade level, so 2 points and
            // level 1 give 42; health is then refilled to it.
            consort.maxHealth = 30 + skills.LifeSkillPoints * 5 + data.GetUpgradeByName("lifeUpgradeName").CurrentUpgradeLevel * 2;
            consort.health = consort.maxHealth;
            // Damage is 0.5 plus 0.5 per attack point plus 0.2 per power level, so 1 point and
            // level 2 give 1.4.
            consort.damage = 0.5f + skills.AttackSkillPoints * 0.5f + data.GetUpgradeByName("powerUpgrName").CurrentUpgradeLevel * 0.2f;

            float upBonus = data.GetUpgradeByName("runnerUpgrName").CurrentUpgradeLevel * 0.1f;

            var animal = GetComponent<Animal>();
            // Same speed formula as the player, 0.2 per energy point plus 0.1 per runner level,
            // applied to all three gaits.
            animal.walkSpeed.position = skills.EnergySkillPoints * 0.2f + upBonus;
            animal.trotSpeed.position = skills.EnergySkillPoints * 0.2f + upBonus;
            animal.runSpeed.position = skills.EnergySkillPoints * 0.2f + upBonus;
        }
    }
}
