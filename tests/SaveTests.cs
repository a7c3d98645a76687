/*
 * Checks that GameData's progress is written to tiger.dat in the session's folder and read back.
 * One test edits money, upgrades, skins and characters, then quits and restarts. Another saves,
 * grows the upgrade, level, skin and hat lists, and calls Load to show that items absent from the
 * file come back at their defaults. The rest cover a missing or unreadable file, and ClearData.
 * Save, Load and ClearData are called directly on saveData, while quit and Restart go through the
 * session.
 */
using System.IO;
using System.Linq;
using Example;
using VallaTra.Menu.Upgrades;
using UnityEngine;
using VallaTra.Data;
using VallaTra.Skills;
using VallaTra.Utils;
using Xunit;

namespace Tests
{
    /// <summary>Saving: progress written to tiger.dat and read at the next start.</summary>
    public class SaveTests
    {
        static GameData Data => Singleton<GameData>.Instance;

        [Fact]
        public void SavedProgressComesBackAtTheNextStart()
        {
            var s = new Session();
            Data.moneyData.Money = 120;
            Data.moneyData.Food = 3;
            // Only the indexed items change, so the reload can also show an untouched neighbour
            // such as skins[1] keeping its default.
            Data.upgradeData[1].CurrentUpgradeLevel = 2;
            Data.customiztionData.skins[2].bought = true;
            Data.skillData.characters.Add(new SkillData.CharacterSkills("Mate", SkillData.CharType.Consort, SkillData.Gender.Female));
            s.Run("quit");
            // After the quit the save file must exist in the session directory.
            Assert.True(File.Exists(Path.Combine(s.Dir, "tiger.dat")));

            s.Restart();
            Assert.Equal(120, Data.moneyData.Money);
            Assert.Equal(3, Data.moneyData.Food);
            Assert.Equal(2, Data.upgradeData[1].CurrentUpgradeLevel);
            Assert.True(Data.customiztionData.skins[2].bought);
            Assert.False(Data.customiztionData.skins[1].bought);
            // Names are compared as a list, so the added Mate must follow the default Player in
            // that order.
            Assert.Equal(new[] { "Player", "Mate" }, Data.skillData.characters.ConvertAll(c => c.Name));
        }

        [Fact]
        public void ASaveFromBeforeItemsWereAddedLoadsThemAtTheirDefaults()
        {
            var s = new Session();
            Data.upgradeData[0].CurrentUpgradeLevel = 2;
            Data.levelData[0].startedTimes = 3;
            Data.customiztionData.skins[1].bought = true;
            Data.saveData.Save();

            // Set replaces the upgrade elements with the same list plus a sixth upgrade at level
            // 4, which the saved file has no entry for.
            Data.upgradeData.Set("elements", Data.upgradeData.Append(new UpgradeData.UpgradeInfo().Set("currentUpgradeLevel", 4)).ToArray());
            var level = ScriptableObject.CreateInstance<VallaTra.Data.Levels.LevelKill>();
            level.startedTimes = 5;
            Data.levelData.levels = Data.levelData.levels.Append(level).ToArray();
            var skin = new VallaTra.Menu.Customization.Skin { bought = true, babyBought = true };
            Data.customiztionData.skins = Data.customiztionData.skins.Append(skin).ToArray();
            Data.customiztionData.hats = Data.customiztionData.hats.Append(new VallaTra.Menu.Customization.Dress { bought = true }).ToArray();
            // Load must keep the saved values of the old items and return the added ones to
            // defaults: upgrade level 0, startedTimes 0, nothing bought.
            Data.saveData.Load();

            Assert.Equal(2, Data.upgradeData[0].CurrentUpgradeLevel);
            Assert.Equal(0, Data.upgradeData[5].CurrentUpgradeLevel);
            Assert.Equal(3, Data.levelData[0].startedTimes);
            Assert.Equal(0, level.startedTimes);
            Assert.True(Data.customiztionData.skins[1].bought);
            Assert.False(skin.bought || skin.babyBought || Data.customiztionData.hats.Last().bought);
        }

        [Fact]
        public void NoFileOrAnUnreadableFileGivesTheDefaults()
        {
            var s = new Session();
            AssertDefaults();
            // Text that isn't in the save format must make Restart fall back to the same defaults
            // as having no file.
            File.WriteAllText(Path.Combine(s.Dir, "tiger.dat"), "not a save");
            s.Restart();
            AssertDefaults();
        }

        /// <summary>
        /// Defaults: no money, the first upgrade at level 0, firstLaunch set, only the first skin
        /// bought, and a single level-1 Player character.
        /// </summary>
        static void AssertDefaults()
        {
            Assert.Equal(0, Data.moneyData.Money);
            Assert.Equal(0, Data.upgradeData[0].CurrentUpgradeLevel);
            Assert.True(Data.customiztionData.firstLaunch);
            Assert.True(Data.customiztionData.skins[0].bought);
            Assert.False(Data.customiztionData.skins[1].bought);
            var player = Assert.Single(Data.skillData.characters);
            Assert.Equal("Player", player.Name);
            Assert.Equal(1, player.Level);
        }

        [Fact]
        public void ClearDataDeletesTheFileAndPrefsAndLoadsTheDefaults()
        {
            var s = new Session();
            Data.moneyData.Money = 50;
            Data.saveData.Save();
            // ClearData must remove the file and the GAMETYPE pref and leave money back at 0.
            Data.saveData.ClearData();
            Assert.False(File.Exists(Path.Combine(s.Dir, "tiger.dat")));
            Assert.False(PlayerPrefs.HasKey("GAMETYPE"));
            Assert.Equal(0, Data.moneyData.Money);
        }
    }
}
