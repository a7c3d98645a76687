/*
 * Plays the quest flow in the game scene. Offer quiets the spawners, makes the chosen level the
 * only one never started and walks the player to a giver; Start then accepts that offer, so each
 * level test begins with its quest objects spawned. Tests feed kills, coins, items and scores
 * straight into GameState, or move the player onto named quest objects, and read the HUD mission
 * text and the win, lose and game-over windows. The constants are levelData indexes. A test that
 * starts a second level gets a fresh session in s.
 */
using System.Linq;
using MalbersAnimations;
using UnityEngine;
using Example;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Game;
using VallaTra.Utils;
using Xunit;

namespace Tests
{
    /// <summary>Quests offered by the givers, each level type's goal, and the quest objects.</summary>
    public class QuestTests
    {
        static GameData Data => Singleton<GameData>.Instance;
        static Player Player => GameState.instance.player;
        const int Kill = 0, Wolves = 1, Coins = 2, Mushrooms = 3, Nests = 4, Seeds = 5, Scores = 6, ScoresTime = 7, Race = 8, Point = 9, Tour = 10;

        /// <summary>The game scene with no wild bots, the given level the least started, and the player at a giver.</summary>
        static Session Offer(int level)
        {
            var s = Session.InGame();
            Session.QuietSpawners();
            // Every other level gets startedTimes 1 and this one 0, so it is the single least
            // started level and the giver must offer it.
            for (int i = 0; i < Data.levelData.Count; i++) Data.levelData[i].startedTimes = i == level ? 0 : 1;
            // The player is moved onto the giver, and the short wait lets the offer window appear.
            s.Run("move Player @QuestGiver", "wait 0.1");
            return s;
        }

        static Session Start(int level)
        {
            var s = Offer(level);
            // Accepting and waiting 0.1 s brings up the level's quest objects.
            s.Run("click Canvas/QuestProposal/Accept", "wait 0.1");
            return s;
        }

        static string Mission(Session s) => s.TextAt("Canvas/HUD/Mission");

        [Fact]
        public void AGiverOffersTheLeastStartedLevelAndAWonQuestPays()
        {
            var s = Offer(Mushrooms);
            Assert.True(s.Active("Canvas/QuestProposal"));
            // The offer pauses the game at timeScale 0. Merely showing it already counts as a
            // start, taking startedTimes from 0 to 1.
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("I need a few things found. Can you get them for me?", s.TextAt("Canvas/QuestProposal/Text"));
            Assert.Equal(1, Data.levelData[Mushrooms].startedTimes);
            s.Run("click Canvas/QuestProposal/Cancel");
            Assert.False(s.Active("Canvas/QuestProposal"));
            // Cancel closes the offer and puts timeScale back to 1.
            Assert.Equal(1, Time.timeScale);

            // Reset to 0 so the same level is offered again. Moving away first and then back makes
            // the player reach the giver anew.
            Data.levelData[Mushrooms].startedTimes = 0;
            Data.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel = 3;
            s.Run("move Player 0 0 0", "wait 0.1", "move Player @QuestGiver", "wait 0.1", "click Canvas/QuestProposal/Accept", "wait 1.3");
            // After 1.3 s the mission reads 0 of 3 items, one giver is left while the quest runs,
            // and the arrow on the player is shown.
            Assert.Equal("Items found: 0/3", Mission(s));
            Assert.Single(Object.FindObjectsOfType<QuestGiver>());
            Assert.NotNull(Host.Resolve("QuestMushrooms(Clone)"));
            Assert.True(s.Active("Player/QuestArrow/Arrow"));

            // Touching each of the three mushrooms in turn completes the goal and pauses the game
            // in the win menu.
            for (int i = 1; i <= 3; i++) s.Run($"move Player @QuestMushrooms(Clone)/Mushroom#{i}", "wait 0.1");
            Assert.True(s.Active("Canvas/WinMenu"));
            Assert.Equal(0, Time.timeScale);
            // 40 + 5% a level of economy: 40 + floor(40 x 3 x 0.05) = 46.
            Assert.Equal("46", s.TextAt("Canvas/WinMenu/Money"));
            Assert.Equal(46, Data.moneyData.Money);
            // The won quest also gives the player's stats 30 XP.
            Assert.Equal(30, Data.skillData.GetPlayerStats().CurrentXp);
            s.Run("wait 0.1", "click Canvas/WinMenu/Resume", "wait 0.1");
            Assert.False(s.Active("Canvas/WinMenu"));
            Assert.Null(Host.Resolve("QuestMushrooms(Clone)"));
            // After Resume the quest objects are gone and two givers are in the scene. The money
            // is still 46 after Restart, so the reward was stored.
            Assert.Equal(2, Object.FindObjectsOfType<QuestGiver>().Length);
            s.Restart();
            Assert.Equal(46, Data.moneyData.Money);
        }

        [Fact]
        public void DyingEndsTheQuestAndALostRaceShowsItsMessage()
        {
            // With health set to 0, the running point quest is torn down within 0.1 s.
            var s = Start(Point);
            Assert.NotNull(Host.Resolve("QuestPoint(Clone)"));
            Player.Health = 0;
            s.Run("wait 0.1");
            Assert.Null(Host.Resolve("QuestPoint(Clone)"));

            s = Start(Race);
            // The race puts the player at 50 0 0 with input turned off, so holding Vertical moves
            // nothing. Input is back after a further 2.1 s.
            Assert.Equal(new Vector3(50, 0, 0), Player.transform.position);
            Assert.False(Player.GetComponent<MalbersInput>().enabled);
            s.Run("axis Vertical 1", "wait 1", "axis Vertical 0");
            Assert.Equal(new Vector3(50, 0, 0), Player.transform.position);
            s.Run("wait 2.1");
            Assert.True(Player.GetComponent<MalbersInput>().enabled);
            // With no point taken, 30 more seconds lose the race, show the lose window and remove
            // the race objects.
            s.Run("wait 30");
            Assert.True(s.Active("Canvas/QuestLose"));
            Assert.Equal("Someone else got there first. You lost the race.", s.TextAt("Canvas/QuestLose/Text"));
            Assert.Null(Host.Resolve("QuestRace(Clone)"));
        }

        [Fact]
        public void KillLevelsCountKillsAndASpecialNameCountsOnlyItsKind()
        {
            var s = Start(Kill);
            // The kill level counts any kind: two deer give 2 of 3, and a boar as the third wins.
            for (int i = 0; i < 2; i++) GameState.instance.AddBotKilled("Deer");
            s.Run("wait 0.1");
            Assert.Equal("Hunt the wild animals. Killed: 2/3", Mission(s));
            GameState.instance.AddBotKilled("Boar");
            Assert.True(s.Active("Canvas/WinMenu"));

            // The wolf level counts only wolves, so the deer is ignored, while the name
            // Wolf(Clone) still counts as a wolf for 2 of 2.
            s = Start(Wolves);
            GameState.instance.AddBotKilled("Deer");
            GameState.instance.AddBotKilled("Wolf");
            s.Run("wait 0.1");
            Assert.Equal("Hunt the wolves. Killed: 1/2", Mission(s));
            GameState.instance.AddBotKilled("Wolf(Clone)");
            Assert.True(s.Active("Canvas/WinMenu"));
        }

        [Fact]
        public void CoinItemAndScoreLevelsFinishAtTheirNeed()
        {
            var s = Start(Coins);
            // Four coins are one short of the goal, and the fifth wins.
            for (int i = 0; i < 4; i++) GameState.instance.GotCoin();
            Assert.False(s.Active("Canvas/WinMenu"));
            GameState.instance.GotCoin();
            Assert.True(s.Active("Canvas/WinMenu"));

            s = Start(Nests);
            // Only the matching item name counts, so the mushroom is ignored on the nest level.
            GameState.instance.GotItem("mushroom");
            GameState.instance.GotItem("nest");
            Assert.Equal("Nests knocked down: 1/2", Mission(s));

            s = Start(Scores);
            // Twenty points alone fall short of the level's need.
            GameState.instance.AddScores(20);
            Assert.False(s.Active("Canvas/WinMenu"));
            // Within the combo cooldown the five points count twice: 20 + 10.
            GameState.instance.AddScores(5);
            Assert.True(s.Active("Canvas/WinMenu"));
        }

        [Fact]
        public void ATimedScoreLevelReportsDeathWhenTimeIsUp()
        {
            var s = Start(ScoresTime);
            bool dead = false;
            // Dead is subscribed to so the time-out can be seen.
            GameState.instance.Dead += () => dead = true;
            s.Run("wait 30");
            // One tick a second of game time, each on the first frame past it.
            Assert.Contains(s.TextAt("Canvas/HUD/LevelTimer"), new[] { "0:30", "0:31" });
            Assert.False(dead);
            // Another 33 s, 63 in all, runs out the level time, firing Dead and showing the
            // game-over screen.
            s.Run("wait 33");
            Assert.True(dead);
            Assert.True(s.Active("Canvas/GameOverScreen"));
        }

        [Fact]
        public void TheRaceIsWonByTakingThePointsInOrderAndThePointAndTourLevelsByReachingThem()
        {
            var s = Start(Race);
            // Taking the second point first doesn't count. The points must then be taken 1, 2, 3
            // in order to win.
            s.Run("move Player @QuestRace(Clone)/RacePoint#2", "wait 0.1");
            Assert.False(s.Active("Canvas/WinMenu"));
            for (int i = 1; i <= 3; i++) s.Run($"move Player @QuestRace(Clone)/RacePoint#{i}", "wait 0.1");
            Assert.True(s.Active("Canvas/WinMenu"));

            s = Start(Point);
            Assert.Equal("Get to the marked place", Mission(s));
            s.Run("move Player @QuestPoint(Clone)/Place", "wait 0.1");
            Assert.True(s.Active("Canvas/WinMenu"));

            s = Start(Tour);
            // Five seconds alone do not finish a tour; the player must reach TourEnd.
            s.Run("wait 5");
            Assert.False(s.Active("Canvas/WinMenu"));
            s.Run("move Player @QuestTour(Clone)/TourEnd", "wait 0.1");
            Assert.True(s.Active("Canvas/WinMenu"));
        }

        [Fact]
        public void ItemsCountOnceAndTheSpawnButtonPlacesAndCounts()
        {
            var s = Start(Mushrooms);
            // The crate starts hidden, and while the item quest runs the player's swim animator
            // speed is 3.3.
            Assert.False(s.Active("Crate"));
            Assert.Equal(3.3f, Player.GetComponent<Animal>().swimSpeed.animator);
            // Moving away after the pickup shows the mushroom counted once: the mission stays at 1
            // of 3 and the collect sound plays.
            s.Run("move Player @QuestMushrooms(Clone)/Mushroom", "wait 0.1", "move Player 0 0 0", "wait 0.1");
            Assert.Equal("Items found: 1/3", Mission(s));
            Assert.Contains("[sound] collect", s.Output);
            // Dying ends the quest, shows the crate and sets the swim speed back to 1.
            GameState.instance.player.Health = 0;
            s.Run("wait 0.1");
            Assert.True(s.Active("Crate"));
            Assert.Equal(1, Player.GetComponent<Animal>().swimSpeed.animator);

            s = Start(Nests);
            // The second wait, with the player still on the nest, must not count it again.
            s.Run("move Player @QuestNests(Clone)/Nest", "wait 0.1", "wait 0.1");
            Assert.Equal("Nests knocked down: 1/2", Mission(s));

            s = Start(Seeds);
            // The plant canvas shows only once the player stands on the field. Clicking Plant
            // counts a seed and spawns a sprout that is gone 5.1 s later.
            Assert.False(s.Active("QuestSeeds(Clone)/SeedCanvas"));
            s.Run("move Player @QuestSeeds(Clone)/Field", "wait 0.1");
            Assert.Equal("Put it here", s.TextAt("QuestSeeds(Clone)/SeedCanvas/Plant/Text"));
            s.Run("click QuestSeeds(Clone)/SeedCanvas/Plant");
            Assert.Equal("Seeds planted: 1/2", Mission(s));
            Assert.NotNull(Host.Resolve("Sprout(Clone)"));
            s.Run("wait 5.1");
            Assert.Null(Host.Resolve("Sprout(Clone)"));
        }

        [Fact]
        public void CompanionEnergyCartBalloonAndQuestBotsDoTheirParts()
        {
            var s = Start(Coins);
            // The berry fills energy from 2 to MaxEnergy and is hidden once taken.
            Player.Energy = 2;
            s.Run("move Player @QuestCompanion(Clone)/EnergyBerry", "wait 0.1");
            Assert.Equal(Player.MaxEnergy, Player.Energy);
            Assert.False(s.Active("QuestCompanion(Clone)/EnergyBerry"));
            var dog = Host.Resolve("QuestCompanion(Clone)/Companion").transform;
            // After 3 s the companion has followed to within 4 units of the player.
            s.Run("wait 3");
            Assert.True(Vector3.Distance(dog.position, Player.transform.position) < 4);
            // Hidden and shown again, it still joins the player's fight.
            dog.gameObject.SetActive(false);
            s.Run("wait 0.1");
            dog.gameObject.SetActive(true);
            // The wolf is set 1.8 units ahead along the player's facing. After one attack and 3 s
            // it must have lost more than 1 of its 30 health.
            var wolf = ObjectPoolManager.Instance.Acquire("Wolf", Player.transform.position + Player.transform.forward * 1.8f, Quaternion.identity).GetComponent<AnimalBot>();
            wolf.spawner = Object.FindObjectOfType<BotController>();
            wolf.CurrHealth = 30;
            s.Run("wait 0.04", "press Fire1", "wait 3");
            Assert.True(wolf.CurrHealth < 30 - 1);

            s = Start(Scores);
            // After a move the cart stays within 1.5 units of the player, and below the balloon
            // within 3.
            s.Run("move Player 10 0 10", "wait 0.1");
            var cart = Host.Resolve("QuestCart(Clone)/Cart").transform;
            Assert.True(Vector3.Distance(cart.position, Player.transform.position) < 1.5f);

            s = Start(ScoresTime);
            s.Run("move Player -10 0 10", "wait 0.1");
            var balloon = Host.Resolve("QuestBalloon(Clone)/Balloon").transform;
            Assert.True(Vector3.Distance(balloon.position, Player.transform.position) < 3);

            s = Start(Kill);
            // During the hunt the fox stays put for 2 s, and the player's walk animator speed is
            // 2.2.
            s.Run("move Player -20 0 -20", "wait 1.1");
            var fox = Host.Resolve("QuestHunt(Clone)/Fox").GetComponent<AnimalBotQuest>();
            var start = fox.transform.position;
            s.Run("wait 2");
            Assert.Equal(start, fox.transform.position);
            Assert.Equal(2.2f, Player.GetComponent<Animal>().walkSpeed.animator);
            fox.CurrHealth = 1;
            // The player is placed 1.8 units from the fox on z, so one Fire1 kills it at 1 health,
            // and 0.1 s later it is deactivated.
            s.Run("move Player 30 0 28.2", "move QuestHunt(Clone)/Fox 30 0 30", "wait 0.04", "press Fire1", "wait 0.04");
            Assert.True(fox.IsDead);
            s.Run("wait 0.1");
            Assert.False(fox.gameObject.activeSelf);
        }
    }
}
