/*
 * Drives the family feature end to end through a Session that runs text commands (move, click,
 * type, wait, press) against the game and reads back active objects and texts. Each test either
 * seeds SkillData.characters before Play or acts inside a running game. It then checks the
 * character list, the family panel's messages, money and food, and the relatives spawned in the
 * scene. Skills and Player read the shared game singletons, so every check sees the state its own
 * session built up.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Example;
using VallaTra.Data;
using VallaTra.Family;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using Xunit;

namespace Tests
{
    /// <summary>Making a family and the family panel.</summary>
    public class FamilyTests
    {
        static SkillData Skills => Singleton<GameData>.Instance.skillData;
        static Player Player => GameState.instance.player;
        /// <summary>
        /// Path of the first family panel row. That row belongs to the player, since typing into
        /// its NameInput renames the player; a "#2" suffix addresses the relative's row after it.
        /// </summary>
        const string Row = "Canvas/FamilyPanel/Window/Container/FamilyElement(Clone)";

        [Fact]
        public void MeetingTheWildConsortMakesAFamilyThatFollowsAndFights()
        {
            var s = Session.InGame();
            // Quiet spawners and switched-off quest givers leave the consort as the only thing the
            // player meets.
            Session.QuietSpawners();
            foreach (var giver in Object.FindObjectsOfType<VallaTra.Data.Levels.QuestGiver>()) giver.gameObject.SetActive(false);
            // After 3.5 seconds the consort is in the scene and shows its glow.
            s.Run("wait 3.5");
            var consort = Object.FindObjectOfType<Consort>();
            Assert.NotNull(consort);
            Assert.True(s.Active("Consort/Glow"));
            // Standing on the consort brings up the MakeFamily button.
            s.Run("move Player @Consort", "wait 0.1");
            Assert.True(s.Active("Canvas/HUD/MakeFamily"));
            s.Run("click Canvas/HUD/MakeFamily", "wait 0.1");

            // The click turns the consort into exactly one Consort character, female and named
            // apart from the player. It also shows the family message, hides the button and
            // removes the glow.
            var mate = Assert.Single(Skills.GetCharsOfType(SkillData.CharType.Consort));
            Assert.Equal(SkillData.Gender.Female, mate.gender);
            Assert.NotEqual("Player", mate.Name);
            Assert.Equal("You have started a family!", s.TextAt("Canvas/FamilyMessage/Text"));
            Assert.False(s.Active("Canvas/HUD/MakeFamily"));
            var body = consort.gameObject;
            Assert.NotNull(body.GetComponent<ConsortFamily>());
            Assert.Null(Host.Resolve("Consort/Glow"));

            // A point eight units along x from the consort. After three seconds the consort must
            // be within four units of the player again, which shows that it follows.
            var away = body.transform.position + new Vector3(8, 0, 0);
            // InvariantCulture writes the coordinates with a dot, as the other commands' numbers
            // are written, whatever the machine's culture.
            s.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "move Player {0} 0 {1}", away.x, away.z), "wait 3");
            Assert.True(Vector3.Distance(body.transform.position, Player.transform.position) < 4);

            // The wolf is placed 1.8 units in front of the player, so the first Fire1 press
            // reaches it.
            var wolf = ObjectPoolManager.Instance.Acquire("Wolf", Player.transform.position + Player.transform.forward * 1.8f, Quaternion.identity).GetComponent<AnimalBot>();
            wolf.spawner = Object.FindObjectOfType<BotController>();
            wolf.CurrHealth = 30;
            s.Run("wait 0.04", "press Fire1", "wait 3");
            // Less than the player's one bite alone leaves: the consort joins in.
            Assert.True(wolf.CurrHealth < 30 - 1);
            var family = body.GetComponent<ConsortFamily>();
            float health = family.health;
            // GetHit takes the damage straight off family.health: 2 here.
            family.GetHit(wolf, 2);
            Assert.Equal(health - 2, family.health);

            // Hidden and shown again, a skill point still raises its health.
            body.SetActive(false);
            s.Run("wait 0.1");
            body.SetActive(true);
            // 100 xp gives the level-up skill point that AddSkillPoint then spends on Life.
            mate.AddXp(100);
            mate.AddSkillPoint(SkillData.Skill.Life);
            // 35 shows that the Life point reached the family component even though its object was
            // disabled and re-enabled.
            Assert.Equal(35, family.maxHealth);

            // A Baby is added and saved before Restart, so the next Play must spawn both relatives
            // from the save.
            Skills.characters.Add(new SkillData.CharacterSkills("Pup", SkillData.CharType.Baby, SkillData.Gender.Male));
            Singleton<GameData>.Instance.saveData.Save();
            s.Restart();
            s.Play();
            var relatives = Object.FindObjectsOfType<SkillUpgrade>();
            // Names are sorted on both sides because FindObjectsOfType returns objects in no fixed
            // order.
            Assert.Equal(new[] { "Pup", mate.Name }.OrderBy(n => n), relatives.Select(r => r.skills.Name).OrderBy(n => n));
            Assert.All(relatives, r => Assert.True(Vector3.Distance(r.transform.position, Player.transform.position) < 5));
        }

        [Fact]
        public void RenamingRefusesShortAndTakenNames()
        {
            // A plain Session, so Mira can be added before Play and is loaded with the game.
            var s = new Session();
            Skills.characters.Add(new SkillData.CharacterSkills("Mira", SkillData.CharType.Consort, SkillData.Gender.Female));
            s.Play();
            s.Run("click Canvas/HUD/Family");
            Assert.Equal(0, Time.timeScale);
            // Two rows: the player and Mira.
            Assert.Equal(2, Object.FindObjectsOfType<FamilyElement>().Length);

            // A single letter is refused as too short, and the input falls back to the current
            // name "Player".
            s.Run("type " + Row + "/NameInput R");
            Assert.Equal("The name is too short. ", s.TextAt("Canvas/FamilyMessage/Text"));
            Assert.Equal("Player", Host.Resolve(Row + "/NameInput").GetComponent<InputField>().text);
            s.Run("type " + Row + "/NameInput Mira");
            Assert.Equal("Another character already has this name.", s.TextAt("Canvas/FamilyMessage/Text"));
            // A free name of three letters is accepted and written to the player's stats.
            s.Run("type " + Row + "/NameInput Rex");
            Assert.Equal("Rex", Skills.GetPlayerStats().Name);
        }

        [Fact]
        public void SkillPointsAndFeedingChangeTheRelatives()
        {
            var s = new Session();
            // 100 xp gives the player one skill point, so the player's AddLife button works while
            // the mate's, with no points, does not.
            Skills.GetPlayerStats().AddXp(100);
            var mate = new SkillData.CharacterSkills("Mira", SkillData.CharType.Consort, SkillData.Gender.Female);
            Skills.characters.Add(mate);
            s.Play();
            s.Run("click Canvas/HUD/Family");
            Assert.Contains("not interactable", s.Run("click " + Row + "#2/AddLife"));
            s.Run("click " + Row + "/AddLife");
            Assert.Equal(1, Skills.GetPlayerStats().LifeSkillPoints);
            // One Life point lifts the player's MaxHealth to 25.
            Assert.Equal(25, Player.MaxHealth);

            // With no food the Feed button is not interactable.
            Assert.Contains("not interactable", s.Run("wait 0.04", "click " + Row + "#2/Feed"));
            Singleton<GameData>.Instance.moneyData.Food = 1;
            // The panel is closed and reopened so its buttons are rebuilt with the new food count.
            s.Run("click Canvas/FamilyPanel/Window/Close", "click Canvas/HUD/Family", "wait 0.04", "click " + Row + "#2/Feed");
            Assert.Equal(0, Singleton<GameData>.Instance.moneyData.Food);
            // Feeding spends the one food and gives the mate 10 xp.
            Assert.Equal(10, mate.CurrentXp);
        }

        [Fact]
        public void BabiesFollowTheLevelThresholds()
        {
            var s = new Session();
            Skills.characters.Add(new SkillData.CharacterSkills("Mira", SkillData.CharType.Consort, SkillData.Gender.Female));
            s.Play();
            s.Run("click Canvas/HUD/Family", "click " + Row + "#2/MakeBaby");
            // At level 1 the MakeBaby click is refused with the level-3 message, and no baby is
            // added.
            Assert.Equal("Player must reach level 3 to have a child.", s.TextAt("Canvas/FamilyMessage/Text"));
            Assert.Empty(Skills.GetCharsOfType(SkillData.CharType.Baby));

            var player = Skills.GetPlayerStats();
            // 100 xp reaches level 2 and 150 more reaches level 3. The wait lets the level-up
            // window accept its Close.
            player.AddXp(100);
            player.AddXp(150);
            s.Run("wait 1.2", "click Canvas/LevelUp/Close", "click Canvas/HUD/Family", "wait 0.04", "click " + Row + "#2/MakeBaby", "wait 0.04");
            var baby = Assert.Single(Skills.GetCharsOfType(SkillData.CharType.Baby));
            // The new baby is spawned with its own SkillUpgrade.
            Assert.Contains(Object.FindObjectsOfType<SkillUpgrade>(), u => u.skills == baby);
            s.Run("click " + Row + "#2/MakeBaby");
            // One child at level 3 moves the next requirement to level 6.
            Assert.Equal("Player must reach level 6 to have a second child.", s.TextAt("Canvas/FamilyMessage/Text"));
        }

        [Fact]
        public void ARelativesSkinIsChosenOrBought()
        {
            var s = new Session();
            var mate = new SkillData.CharacterSkills("Mira", SkillData.CharType.Consort, SkillData.Gender.Female);
            Skills.characters.Add(mate);
            s.Play();
            s.Run("click Canvas/HUD/Family", "click " + Row + "#2/ChangeSkin");
            const string tile = "Canvas/FamilySkinPanel/Container/FamilySkin(Clone)";
            // The skin panel builds four FamilySkin tiles.
            Assert.Equal(4, Object.FindObjectsOfType<FamilySkin>().Length);
            Assert.Contains("not interactable", s.Run("click " + tile + "#2/Buy"));
            Singleton<GameData>.Instance.moneyData.Money = 120;
            // With 120 money and the panel reopened, buying the second tile costs 100, leaving 20.
            // The purchase sets the mate's avatarNum to 1 and marks babyBought on skins[1].
            s.Run("click Canvas/FamilySkinPanel/Close", "click " + Row + "#2/ChangeSkin", "wait 0.04", "click " + tile + "#2/Buy");
            Assert.Equal(20, Singleton<GameData>.Instance.moneyData.Money);
            Assert.Equal(1, mate.avatarNum);
            Assert.True(Singleton<GameData>.Instance.customiztionData.skins[1].babyBought);
            // Choose on the first tile switches the mate back to avatar 0, and its customization
            // mesh gets the skin0 texture.
            s.Run("wait 0.04", "click " + tile + "/Choose");
            Assert.Equal(0, mate.avatarNum);
            var mesh = Object.FindObjectsOfType<VallaTra.Menu.Customization.CustomizationMate>().Single(m => m.character == mate).charRenderer;
            Assert.Equal("skin0", mesh.materials[0].GetTexture("_MainTex").name);
        }
    }
}
