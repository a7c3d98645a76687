/*
 * Exercises play in the game scene by sending Session commands (axis, drag, press, move, wait,
 * click) and reading player, bot, HUD and GameData state. Tests that need a controlled field call
 * QuietSpawners and place bots themselves with SpawnBot, which takes one from ObjectPoolManager.
 * The values checked follow the player's starting numbers: 20 health, an attack strength of 1, and
 * energy that shows a 0.9 bar at 18. Timing checks depend on the waits given to Session.Run, so
 * changing a speed, a cooldown or a delay shifts these bounds.
 */
using System.Linq;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.UI;
using Example;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Utils;
using Xunit;

namespace Tests
{
    /// <summary>Moving, bots, fighting, food, pick-ups, smashing, the HUD, level-up, pause and death, driven through the start program's commands.</summary>
    public class GameTests
    {
        static Player Player => GameState.instance.player;

        static void QuietSpawners() => Session.QuietSpawners();

        /// <summary>A bot from the pool, as BotController spawns one.</summary>
        static T SpawnBot<T>(string name, Vector3 at) where T : Bot
        {
            var bot = ObjectPoolManager.Instance.Acquire(name, at, Quaternion.identity).GetComponent<T>();
            bot.spawner = Object.FindObjectOfType<BotController>();
            return bot;
        }

        [Fact]
        public void AxesAndTheJoystickMoveThePlayerAndReleasingStopsIt()
        {
            var s = Session.InGame();
            QuietSpawners();
            var start = Player.transform.position;
            // One second of full Vertical input at 3 units a second.
            s.Run("axis Vertical 1", "wait 1");
            // The trot's 3 units a second.
            Assert.InRange(Player.transform.position.z - start.z, 2.8f, 3.05f);
            // 0.2 seconds to come to rest; after that the player must not drift more than 0.01
            // over a second.
            s.Run("axis Vertical 0", "wait 0.2");
            var stopped = Player.transform.position;
            s.Run("wait 1");
            Assert.True(Vector3.Distance(stopped, Player.transform.position) < 0.01f);

            // A drag to the right of the joystick moves the player toward +x.
            s.Run("drag Canvas/JoystickArea 300 200", "wait 1");
            Assert.True(Player.transform.position.x > stopped.x + 0.5f);
            s.Run("up Canvas/JoystickArea", "wait 0.2");
            var released = Player.transform.position;
            s.Run("wait 0.5");
            Assert.True(Vector3.Distance(released, Player.transform.position) < 0.01f);
        }

        [Fact]
        public void BotsSpawnAroundThePlayerUpToTheMaximum()
        {
            var s = Session.InGame();
            var controller = Object.FindObjectOfType<BotController>();
            var spawnedAt = new System.Collections.Generic.List<float>();
            // The handler is added after Awake's spawn, so only the later spawns are counted. Flat
            // drops the height, so only ground distance is compared with the radii.
            controller.Spawned += b => spawnedAt.Add(Vector3.Distance(Flat(b.transform.position), Flat(Player.transform.position)));
            // One at Awake, then one every spawnTime (3 s) up to the maximum of 4.
            s.Run("wait 10");
            Assert.Equal(controller.maxObjectCount - 1, spawnedAt.Count);
            Assert.All(spawnedAt, d => Assert.InRange(d, controller.spawnMinRadius, controller.spawnMaxRadius));
            // The Awake spawn plus the counted ones bring the total to maxObjectCount.
            Assert.Equal(controller.maxObjectCount, Object.FindObjectsOfType<AnimalBotBase>().Length);
        }

        /// <summary>
        /// Zeroes y so that distances are measured on the ground plane.
        /// </summary>
        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        [Fact]
        public void AWolfInRangeChasesAndBitesEveryTwoSeconds()
        {
            var s = Session.InGame();
            QuietSpawners();
            // Ten units ahead, the wolf must have closed more than a unit within the first second.
            var wolf = SpawnBot<AnimalBot>("Wolf", new Vector3(0, 0, 10));
            s.Run("wait 1");
            Assert.True(wolf.transform.position.z < 9);
            s.Run("wait 5");
            // Two damage a bite, one bite every two seconds once in reach.
            Assert.InRange(Player.Health, 20 - 2 * 3, 20 - 2 * 2);
            // Each bite shows a popup with its damage, "2".
            Assert.Contains(Object.FindObjectsOfType<Popup>(), p => p.textMesh.text == "2");
        }

        [Fact]
        public void ACowardFleesOnceHitAndAPeacefulBotOnlyFightsBack()
        {
            var s = Session.InGame();
            QuietSpawners();
            // A boar in reach that has not been hit leaves the player alone for three seconds.
            var boar = SpawnBot<AnimalBotPeasful>("Boar", new Vector3(0, 0, 1.8f));
            s.Run("wait 3");
            Assert.Equal(20, Player.Health);
            // Once the player bites it, it bites back.
            s.Run("move Boar 0 0 1.8", "wait 0.1", "press Fire1", "wait 3");
            Assert.True(Player.Health < 20);

            ObjectPoolManager.Instance.Release(boar.gameObject);
            var deer = SpawnBot<AnimalBotCoward>("Deer", new Vector3(0, 0, 1.8f));
            // Ten health lets the deer survive the single bite of 1.
            deer.CurrHealth = 10;
            s.Run("wait 0.6", "move Deer 0 0 1.8", "wait 0.04", "press Fire1", "wait 0.04");
            // It runs off at three times its speed until it is out of attack range.
            Assert.Equal(12, deer.GetComponent<UnityEngine.AI.NavMeshAgent>().speed);
            s.Run("wait 1");
            Assert.True(Vector3.Distance(deer.transform.position, Player.transform.position) > 3);
        }

        [Fact]
        public void KillingABotGivesXpScoreWithComboAndReportsIt()
        {
            var s = Session.InGame();
            QuietSpawners();
            string killed = null;
            GameState.instance.BotKill += n => killed = n;
            var wolf = SpawnBot<AnimalBot>("Wolf", new Vector3(0, 0, 1.8f));
            // Both the stored health and CurrHealth are set to 2, so one bite of 1 leaves 1 and
            // the second kills.
            wolf.Set("health", 2f);
            wolf.CurrHealth = 2;
            // One bite a press, of the player's attackStrength (1), with one attack sound.
            s.Run("wait 0.1", "press Fire1", "wait 0.1");
            Assert.Equal(1, wolf.CurrHealth);
            Assert.Single(s.Lines, l => l.StartsWith("[sound] cougarAttack"));
            // The half-second wait clears the attack cooldown for the second bite.
            s.Run("wait 0.5", "press Fire1", "wait 0.1");
            Assert.True(wolf.IsDead);
            Assert.Equal("Wolf", killed);
            // The kill gives 30 xp and 15 score. The xp bar's anchorMax of 0.3 is 30 out of the
            // 100 needed at level 1.
            Assert.Equal(30, Singleton<GameData>.Instance.skillData.GetPlayerStats().CurrentXp);
            Assert.Equal("15", s.TextAt("Canvas/HUD/Scores"));
            Assert.Contains(Object.FindObjectsOfType<PopupXp>(), p => p.textMesh.text == "30");
            Assert.Contains("anchorMax=(0.3, 1)", s.Run("show Canvas/HUD/XpBar/Fill"));
            Assert.Contains("[sound] botDie", s.Output);

            // A second score within the combo cooldown counts twice.
            GameState.instance.AddScores(5);
            // 15 + 5 x 2 = 25.
            Assert.Equal(25, GameState.instance.Scores);
            // After 2.5 seconds the combo has lapsed, so the next 5 counts once: 30.
            s.Run("wait 2.5");
            GameState.instance.AddScores(5);
            Assert.Equal(30, GameState.instance.Scores);

            // The corpse stays for a while and is deactivated within 18 seconds.
            s.Run("wait 18");
            Assert.False(wolf.gameObject.activeSelf);
        }

        [Fact]
        public void ADeadBotCanBePickedUpOrEatenAndComesBackFromThePoolUntouched()
        {
            var s = Session.InGame();
            QuietSpawners();
            // A zero hunter chance keeps the pick-up to exactly one food.
            Player.GetComponent<VallaTra.Menu.Upgrades.PlayerUpgrades>().currentHunterChanceToGetMoreFood = 0;
            var wolf = SpawnBot<AnimalBot>("Wolf", new Vector3(0, 0, 2));
            wolf.CurrHealth = 0.5f;
            // Half a health point dies to the first bite, and the PickUpFood button appears.
            s.Run("wait 0.1", "press Fire1", "wait 0.2");
            Assert.True(s.Active("Canvas/HUD/PickUpFood"));
            // Picking up adds one food, returns the wolf to the pool and hides the button.
            s.Run("click Canvas/HUD/PickUpFood", "wait 1");
            Assert.Equal(1, Singleton<GameData>.Instance.moneyData.Food);
            Assert.False(wolf.gameObject.activeSelf);
            Assert.False(s.Active("Canvas/HUD/PickUpFood"));

            // Past the Character's attack cooldown, the picked-up wolf is handed out again 40 units away, in front of it.
            Assert.Same(wolf, SpawnBot<AnimalBot>("Wolf", new Vector3(40, 0, 1.8f)));
            s.Run("move Character 40 0 0.5", "wait 0.1", "press Fire1", "wait 0.1");
            // Only the Character's strike (1 x 1.5), not the player's far jaw.
            Assert.Equal(1.5f, wolf.CurrHealth);
            // In the next three seconds the wolf bites the Character, not the player.
            s.Run("wait 3");
            Assert.Equal(20, Player.Health);
            Assert.True(Host.Resolve("Character").GetComponent<CharacterStats>().Health < 20);

            // Eating the boar adds 10 health: 5 becomes 15.
            Player.Health = 5;
            var boar = SpawnBot<AnimalBotPeasful>("Boar", new Vector3(0, 0, 2));
            boar.CurrHealth = 0.5f;
            // The 0.6-second wait clears the previous attack's cooldown.
            s.Run("wait 0.6", "move Boar 0 0 2", "wait 0.04", "press Fire1", "wait 0.2", "click Canvas/HUD/EatFood");
            Assert.Equal(15, Player.Health);
            Assert.False(s.Active("Canvas/HUD/EatFood"));
        }

        [Fact]
        public void CoinsAndHealthPacksArePickedUpByTouch()
        {
            var s = Session.InGame();
            QuietSpawners();
            var items = Object.FindObjectOfType<ItemController>();
            var coin = ObjectPoolManager.Instance.Acquire("Coin", new Vector3(0, 0, 3), Quaternion.identity);
            // The item is given the scene's ItemController, as a spawned item would be.
            coin.GetComponent<InterractibleItem>().itemController = items;
            s.Run("move Coin @Player", "wait 0.1");
            // One coin adds 1 money, 5 score, a "+1" popup and the coin sound, and the coin is
            // hidden.
            Assert.Equal(1, Singleton<GameData>.Instance.moneyData.Money);
            Assert.Equal(5, GameState.instance.Scores);
            Assert.Contains(Object.FindObjectsOfType<Popup>(), p => p.textMesh.text == "+1");
            Assert.Contains("[sound] coin", s.Output);
            Assert.False(coin.activeSelf);

            // 15 + 10 is capped at the maximum of 20, while the popup still shows +10.
            Player.Health = 15;
            var pack = ObjectPoolManager.Instance.Acquire("HealthPack", new Vector3(0, 0, 3), Quaternion.identity);
            pack.GetComponent<InterractibleItem>().itemController = items;
            s.Run("move HealthPack @Player", "wait 0.1");
            Assert.Equal(20, Player.Health);
            Assert.Contains(Object.FindObjectsOfType<Popup>(), p => p.textMesh.text == "+10");
        }

        [Fact]
        public void ItemsSpawnAroundThePlayer()
        {
            var s = Session.InGame();
            // Within six seconds items have appeared between 5 and 25 ground units from the
            // player.
            s.Run("wait 6");
            var items = Object.FindObjectsOfType<InterractibleItem>();
            Assert.NotEmpty(items);
            Assert.All(items, i => Assert.InRange(Vector3.Distance(Flat(i.transform.position), Flat(Player.transform.position)), 5, 25));
        }

        [Fact]
        public void SmashingADestructibleScoresOnceAndAPlainOneIsPushed()
        {
            var s = Session.InGame();
            QuietSpawners();
            // Walking into the destructible at (6, 0, 5) scores 5 and sets off particles.
            s.Run("move Player 6 0 5", "wait 0.1");
            Assert.Equal(5, GameState.instance.Scores);
            Assert.NotNull(Object.FindObjectOfType<ParticleSystem>());
            // Walking away and back scores nothing more, since it is already smashed.
            s.Run("move Player 0 0 0", "wait 0.1", "move Player 6 0 5", "wait 0.1");
            Assert.Equal(5, GameState.instance.Scores);

            // Past the combo cooldown, so the three points count once.
            var fence = Host.Resolve("Fence").transform;
            s.Run("wait 2.5", "move Player -6 0 5", "wait 0.1");
            // 5 + 3 = 8.
            Assert.Equal(8, GameState.instance.Scores);
            // The fence is pushed up off the ground rather than scored as smashed.
            Assert.True(fence.position.y > 0.3f);
        }

        [Fact]
        public void SprintDrainsEnergyThatRefillsAfterThreeSeconds()
        {
            var s = Session.InGame();
            QuietSpawners();
            // Two seconds of sprint drain 2 energy: 20 becomes 18 and the bar shows 0.9.
            s.Run("down Canvas/HUD/Sprint", "wait 2");
            Assert.InRange(Player.Energy, 17.9f, 18.1f);
            Assert.Equal(0.9f, Host.Resolve("Canvas/HUD/EnergyBar").GetComponent<Image>().fillAmount, 1);
            // Energy stays at 18 for the first two seconds after release and rises only later,
            // which fits a three-second delay.
            s.Run("up Canvas/HUD/Sprint", "wait 2");
            Assert.InRange(Player.Energy, 17.9f, 18.1f);
            s.Run("wait 2");
            Assert.True(Player.Energy > 18.5f);

            Singleton<GameData>.Instance.moneyData.Money = 7;
            Singleton<GameData>.Instance.moneyData.Food = 2;
            // The HUD texts follow money and food set directly in GameData.
            Assert.Equal("7", s.TextAt("Canvas/HUD/Coins"));
            Assert.Equal("2", s.TextAt("Canvas/HUD/Food"));
            Player.Health = 5;
            // 5 out of 20 health gives a 0.25 bar.
            Assert.Equal(0.25f, Host.Resolve("Canvas/HUD/HealthBar").GetComponent<Image>().fillAmount, 3);
        }

        [Fact]
        public void ReachingTheXpNeedLevelsUpAndOpensTheWindow()
        {
            var s = Session.InGame();
            QuietSpawners();
            var stats = Singleton<GameData>.Instance.skillData.GetPlayerStats();
            // 100 xp reaches level 2 with one skill point, pauses the game, shows the level-up
            // window with 150 as the next need and writes tiger.dat to the session directory.
            stats.AddXp(100);
            Assert.Equal(2, stats.Level);
            Assert.Equal(1, stats.SkillPointsAvailable);
            Assert.Equal(0, Time.timeScale);
            Assert.True(s.Active("Canvas/LevelUp"));
            Assert.Equal("Player has reached level 2", s.TextAt("Canvas/LevelUp/Message"));
            Assert.Equal("150", s.TextAt("Canvas/LevelUp/NextLevel"));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(s.Dir, "tiger.dat")));
            // Close pressed at once is ignored. After 1.1 seconds it closes the window and resumes
            // time.
            s.Run("click Canvas/LevelUp/Close");
            Assert.True(s.Active("Canvas/LevelUp"));
            s.Run("wait 1.1", "click Canvas/LevelUp/Close");
            Assert.False(s.Active("Canvas/LevelUp"));
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void PauseStopsTimeUntilContinueAndTheMenuButtonLeaves()
        {
            var s = Session.InGame();
            s.Run("click Canvas/HUD/Pause");
            Assert.True(s.Active("Canvas/PauseScreen"));
            Assert.Equal(0, Time.timeScale);
            // Both Close and Continue resume time, and the Menu button loads the menu scene.
            s.Run("click Canvas/PauseScreen/Close");
            Assert.False(s.Active("Canvas/PauseScreen"));
            Assert.Equal(1, Time.timeScale);
            s.Run("click Canvas/HUD/Pause", "click Canvas/PauseScreen/Continue");
            Assert.Equal(1, Time.timeScale);
            Assert.Contains("[scene] loaded menu", s.Run("click Canvas/HUD/Pause", "click Canvas/PauseScreen/Menu", "wait 0.5"));
        }

        [Fact]
        public void DeathShowsTheGameOverScreenOnceAndRestartReloads()
        {
            var s = Session.InGame();
            QuietSpawners();
            // Setting health to 0 is enough to bring up the game-over screen and stop time.
            Player.Health = 0;
            Assert.True(s.Active("Canvas/GameOverScreen"));
            Assert.Equal(0, Time.timeScale);
            // Restart reloads the game scene with time running and no game-over screen.
            var output = s.Run("click Canvas/GameOverScreen/Restart", "wait 0.5");
            Assert.Contains("[scene] loaded game", output);
            Assert.Equal(1, Time.timeScale);
            Assert.False(s.Active("Canvas/GameOverScreen"));
        }

        [Fact]
        public void XpAndFoodKeepTheirRules()
        {
            var s = Session.InGame();
            QuietSpawners();
            // One level a call, the rest carried; past the table each level adds 6900.
            var stats = new VallaTra.Skills.SkillData.CharacterSkills("Test", VallaTra.Skills.SkillData.CharType.Baby, VallaTra.Skills.SkillData.Gender.Male);
            // 400 xp at level 1 spends 100 for level 2 and carries 300. Only one level is gained
            // per call, even though 300 covers the 150 that level 2 needs.
            stats.AddXp(400);
            Assert.Equal((2, 300), (stats.Level, stats.CurrentXp));
            // At level 21 the need is 20700, which is 3 x 6900.
            Assert.Equal(20700, new VallaTra.Skills.SkillData.CharacterSkills(0, "Old", 0, 0, 0, 0, 21, 0).NeedXpForLevelUp);

            // A hunter chance above one gives one more food, above two another.
            Player.GetComponent<VallaTra.Menu.Upgrades.PlayerUpgrades>().currentHunterChanceToGetMoreFood = 2.5f;
            var wolf = SpawnBot<AnimalBot>("Wolf", new Vector3(0, 0, 1.8f));
            wolf.CurrHealth = 0.5f;
            s.Run("wait 0.04", "press Fire1", "wait 0.1", "click Canvas/HUD/PickUpFood");
            // With a chance of 2.5, one base food plus two more makes 3.
            Assert.Equal(3, Singleton<GameData>.Instance.moneyData.Food);
        }
    }
}
