/*
 * Scene-wide singleton holding references to the game's data components. The menus, family code
 * and save system reach it through Singleton<GameData>.Instance.
 */
using UnityEngine;
using VallaTra.Utils;
using VallaTra.Menu.Upgrades;
using VallaTra.Menu.Customization;
using VallaTra.Data.Levels;
using VallaTra.Skills;

namespace VallaTra.Data
{
    public class GameData : Singleton<GameData>
    {
        public UpgradeData upgradeData;
        public CustomizationData customiztionData;
        public MoneyData moneyData;
        public LevelData levelData;

        public SaveData saveData;

        public SkillData skillData;
    }
}
