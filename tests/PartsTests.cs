/*
 * Runs the game scene from Session.InGame with the spawners quieted. It checks the Character
 * controller through hits, movement axes and a jump, then the camera's cull setup, the GameTime
 * and Timer helpers, the helper collections and the MonoSingleton base. Scene time moves only
 * through wait commands, so every movement or cooldown check follows one. Reflection reads the
 * private distances field of CameraCullDistances to compare it with what the camera holds.
 */
using System;
using System.Linq;
using UnityEngine;
using Example;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using Xunit;

namespace Tests
{
    /// <summary>The second character controller and the small parts.</summary>
    public class PartsTests
    {
        [Fact]
        public void TheCharacterControllerMovesJumpsHitsAndTakesHits()
        {
            var s = Session.InGame();
            Session.QuietSpawners();
            var character = Host.Resolve("Character").GetComponent<Character>();
            var stats = character.GetComponent<CharacterStats>();

            // Three damage with no attacker must leave 17 health and play the hit sound.
            character.GetHit(null, 3);
            Assert.Equal(17, stats.Health);
            Assert.Contains("[sound] get_hit", s.Output);

            var start = character.transform.position;
            // Holding Vertical at 1 for a second must carry the character over half a unit forward
            // on z. The axis is set back to 0 so it doesn't keep moving in later steps.
            s.Run("axis Vertical 1", "wait 1", "axis Vertical 0");
            Assert.True(character.transform.position.z > start.z + 0.5f);

            // A second to settle, then 0.1 s after the jump press it must be above 0.2, and two
            // more seconds bring it back to the ground.
            s.Run("wait 1", "press Jump", "wait 0.1");
            Assert.True(character.transform.position.y > 0.2f);
            s.Run("wait 2");
            Assert.True(character.grounded);

            // A pooled wolf is placed 1.8 units ahead on z and given the scene's BotController as
            // its spawner before the attack.
            var wolf = ObjectPoolManager.Instance.Acquire("Wolf", character.transform.position + new Vector3(0, 0, 1.8f), Quaternion.identity).GetComponent<AnimalBot>();
            wolf.spawner = UnityEngine.Object.FindObjectOfType<BotController>();
            wolf.CurrHealth = 10;
            s.Run("wait 0.04", "press Fire1", "wait 0.1");
            // Damage 1 x weaponMultiplierDamage 1.5.
            Assert.Equal(8.5f, wolf.CurrHealth);
            Assert.Contains("[sound] robotAttack", s.Output);
        }

        [Fact]
        public void CameraSettingsAreSet()
        {
            Session.InGame();
            var camera = Camera.main;
            Assert.Equal(120, camera.farClipPlane);
            // The field is private, so reflection fetches it. Assert.Same then asks for the very
            // array object the camera reports as layerCullDistances.
            var distances = typeof(CameraCullDistances).GetField("distances", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Assert.Same(distances.GetValue(camera.GetComponent<CameraCullDistances>()), camera.layerCullDistances);
        }

        [Fact]
        public void TimersAndGameTimeCountAsTheirCodeSays()
        {
            var s = Session.InGame();
            // 65.7 s prints as 1:05 with the fraction dropped. The two-argument form adds 1 minute
            // and 90 s, carrying into 2:30.
            Assert.Equal("1:05", new GameTime(65.7f).ToString());
            Assert.Equal("2:30", new GameTime(1, 90).ToString());
            var timer = new GameObject("T").AddComponent<Timer>();
            // A one-second cooldown is not ready at once, is ready after 1.1 s of waiting, and
            // Reset makes it wait again.
            timer.Cooldown = 1;
            Assert.False(timer.Ready);
            s.Run("wait 1.1");
            Assert.True(timer.Ready);
            timer.Reset();
            Assert.False(timer.Ready);
            // After the 1.1 s wait the level time reports 1 in its Seconds.
            var level = UnityEngine.Object.FindObjectOfType<GameTimeController>().GetLevelTime();
            Assert.Equal(1, level.Seconds);

            var mate = new SkillData.CharacterSkills("Mate", SkillData.CharType.Consort, SkillData.Gender.Female);
            // Sixty XP given to a new consort shows up whole as its CurrentXp.
            UnityEngine.Object.FindObjectOfType<SkillController>().AddXpToCharacter(mate, 60);
            Assert.Equal(60, mate.CurrentXp);
        }

        enum Three { A, B, C }

        [Fact]
        public void CollectionsAndHelpersKeepTheirRules()
        {
            var gen = new EnumGenerator<Three>();
            // GetNext walks the enum in declared order and wraps: A, B, C, then A again.
            Assert.Equal(new[] { Three.A, Three.B, Three.C, Three.A }, Enumerable.Range(0, 4).Select(_ => gen.GetNext()));

            var list = new ObservableList<int>();
            int added = 0, removed = 0;
            list.Added += () => added++;
            list.Removed += () => removed++;
            list.Add(1);
            // Removing 5, which the list never held, still fires Removed, so both counters reach
            // 1.
            list.Remove(5);
            Assert.Equal((1, 1), (added, removed));

            var dict = new MultiKeyDictionary<string, int, string>();
            Assert.False(dict.ContainsKey("a", 1));
            // Indexing an absent first key yields an inner map that can be written to, and the key
            // pair exists afterwards.
            dict["a"][1] = "x";
            Assert.True(dict.ContainsKey("a", 1));
            Assert.Equal("x", dict["a"][1]);

            Action none = null;
            // SafeInvoke on a null delegate returns without throwing, and on a set one it passes
            // the argument through.
            none.SafeInvoke();
            int got = 0;
            Action<int> set = v => got = v;
            set.SafeInvoke(4);
            Assert.Equal(4, got);

            // The grid is indexed column first. Row 0 column 1 is "some text", and row 1 column 1
            // keeps "more, words" with its comma. The cell for a row 2, past the last line, is
            // null.
            var grid = CSVReader.SplitCsvGrid("key,some text\r\nother,more, words");
            Assert.Equal("some text", grid[1, 0]);
            Assert.Equal("more, words", grid[1, 1]);
            Assert.Null(grid[0, 2]);
        }

        class Solo : MonoSingleton<Solo> { }
        class Placed : MonoSingleton<Placed> { }

        [Fact]
        public void MonoSingletonMakesOneInstanceKeptAcrossScenesAndEndsOnceDestroyed()
        {
            var s = new Session();
            var first = Solo.Instance;
            Assert.NotNull(first);
            Assert.Same(first, Solo.Instance);
            Assert.True(first.IsLive());
            // A second Solo added and then destroyed must leave Instance on the first one.
            UnityEngine.Object.Destroy(new UnityEngine.GameObject("Second").AddComponent<Solo>().gameObject);
            // Placed is added by hand before Instance is ever read, and Instance must return that
            // object.
            var placed = new UnityEngine.GameObject("Placed").AddComponent<Placed>();
            Assert.Same(placed, Placed.Instance);
            // Across s.Play both singletons must stay the same objects.
            s.Play();
            Assert.Same(first, Solo.Instance);
            Assert.Same(placed, Placed.Instance);
            UnityEngine.Object.Destroy(first.gameObject);
            // Destroy takes effect at the end of the frame, so a short wait runs before Instance
            // is expected to be null.
            s.Run("wait 0.04");
            Assert.Null(Solo.Instance);
            Assert.False(first.IsLive());
        }
    }
}
