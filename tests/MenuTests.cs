/*
 * Exercises the menu scene through a Session that each test creates fresh. Each test drives it
 * with text commands such as click, wait and quit passed to Run, and reads state back through
 * Active, TextAt, Host.Resolve, PlayerPrefs and the singletons. Settings tests quit and then call
 * Restart, to check that a choice made during one start is read back at the next. Timing checks
 * rely on wait moving the scene clock on by the given seconds. Sound checks compare the log lines
 * the session collects in Lines before and after a call.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Example;
using VallaTra;
using VallaTra.Data;
using VallaTra.Sound;
using VallaTra.Utils;
using Vallatra.Ad;
using Xunit;

namespace Tests
{
    /// <summary>The menu scene (start, settings, free prize, navigation, links, rewards) and sound, driven through the start program's commands.</summary>
    public class MenuTests
    {
        [Fact]
        public void StartAndPlayLoadsTheGameSceneKeepingTheSingletons()
        {
            // A new session starts the menu scene, and the asserts right after show the start has
            // already set both prefs and added the cloned text object under the main menu.
            var s = new Session();
            Assert.Equal("ONLINE", PlayerPrefs.GetString("GAMETYPE"));
            Assert.Equal("MEIZU", PlayerPrefs.GetString("PHONE"));
            Assert.NotNull(Host.Resolve("Canvas/MainMenu/TextAdd(Clone)"));

            // Opening and closing the settings window first shows it toggles without leaving the
            // menu before Play is tried.
            s.Run("click Canvas/MainMenu/Settings");
            Assert.True(s.Active("Canvas/Settings/Window"));
            s.Run("click Canvas/Settings/Window/Close");
            Assert.False(s.Active("Canvas/Settings/Window"));

            // Held before loading so the Same check below can prove the scene change keeps this
            // very GameData rather than a new one.
            var data = Singleton<GameData>.Instance;
            s.Run("click Canvas/MainMenu/Play");
            Assert.True(s.Active("Canvas/Loading"));
            // At 0.07 s into loading the fill must read 0.3; the third argument of Assert.Equal
            // for floats is the number of decimal places compared.
            s.Run("wait 0.07");
            Assert.Equal(0.3f, Host.Resolve("Canvas/Loading/Fill").GetComponent<Image>().fillAmount, 3);
            // A further second finishes loading, and the text Run returns carries the scene log
            // line for it.
            var output = s.Run("wait 1");
            Assert.Contains("[scene] loaded game", output);
            Assert.Null(Host.Resolve("Canvas/MainMenu"));
            Assert.Same(data, Singleton<GameData>.Instance);
            // The localization and ad singletons must still resolve once the menu objects are
            // gone.
            Assert.True(Singleton<LocalizationService>.Instance != null);
            Assert.True(Singleton<HeyzapAd>.Instance != null);
        }

        [Fact]
        public void GraphicsQualityWrapsAndIsKeptAcrossStarts()
        {
            // Quality starts at Fantastic, the top level. Right from the top wraps to Fastest,
            // level 0. Two Lefts then step from 0 back past the top to Beautiful, level 4.
            var s = new Session();
            const string label = "Canvas/Settings/Window/Quality/Label";
            s.Run("click Canvas/MainMenu/Settings");
            Assert.Equal("Fantastic", s.TextAt(label));
            s.Run("click Canvas/Settings/Window/Quality/Right");
            Assert.Equal("Fastest", s.TextAt(label));
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            s.Run("click Canvas/Settings/Window/Quality/Left");
            s.Run("click Canvas/Settings/Window/Quality/Left");
            Assert.Equal("Beautiful", s.TextAt(label));
            // The quit comes before Restart, so the 4 under indQual and the applied quality level
            // are what the first start stored.
            s.Run("quit");
            s.Restart();
            Assert.Equal(4, PlayerPrefs.GetInt("indQual"));
            Assert.Equal(4, QualitySettings.GetQualityLevel());
        }

        [Fact]
        public void SoundSettingTogglesMutesAndIsKeptAcrossStarts()
        {
            var s = new Session();
            const string label = "Canvas/Settings/Window/Sound/Label";
            // Sound reads On at start, before the settings window is ever opened.
            Assert.Equal("On", s.TextAt(label));
            // Run takes several commands and runs them in the order given.
            s.Run("click Canvas/MainMenu/Settings", "click Canvas/Settings/Window/Sound/Left");
            Assert.Equal("Off", s.TextAt(label));
            // Off is expected to mean a listener volume of exactly 0.
            Assert.Equal(0, AudioListener.volume);
            s.Run("click Canvas/Settings/Window/Sound/Right");
            Assert.Equal("On", s.TextAt(label));
            // Right from On wraps back to Off, and that Off is what the restart must keep, label
            // and volume both.
            s.Run("click Canvas/Settings/Window/Sound/Right", "quit");
            s.Restart();
            Assert.Equal("Off", s.TextAt(label));
            Assert.Equal(0, AudioListener.volume);
        }

        [Fact]
        public void FreePrizeIsClaimedOnceAnHour()
        {
            var s = new Session();
            // Before any claim the button can be pressed and the timer text is empty.
            Assert.True(Host.Resolve("Canvas/MainMenu/FreePrize/Claim").GetComponent<Button>().interactable);
            Assert.Equal("", s.TextAt("Canvas/MainMenu/FreePrize/Timer"));
            // The current culture is kept so the finally block can restore it. The claim itself
            // runs under en-US, so the stored claim time is written under one known culture.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            // The 1.1 s wait gives the prize window time to show its amount.
            s.Run("click Canvas/MainMenu/FreePrize/Claim", "wait 1.1");
            int prize = int.Parse(s.TextAt("Canvas/PrizeWindow/Prize"));
            // The prize lies in 20 to 59 inclusive. Starting from zero money, it becomes the whole
            // balance, shown the same way in the menu.
            Assert.InRange(prize, 20, 59);
            Assert.Equal(prize, Singleton<GameData>.Instance.moneyData.Money);
            Assert.Equal(prize.ToString(), s.TextAt("Canvas/MainMenu/Money"));
            // Right after claiming, the countdown shows one second under the hour.
            Assert.Equal("59:59", s.TextAt("Canvas/MainMenu/FreePrize/Timer"));
            // A second click lands on a disabled button, and the session reports that in Run's
            // output.
            Assert.Contains("not interactable", s.Run("click Canvas/MainMenu/FreePrize/Claim"));
            s.Run("quit");
            // The claim time reads the same on a device whose culture has changed since.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The finally puts the saved culture back even if the restart throws, so no later test
            // runs under de-DE.
            try { s.Restart(); s.Run("wait 0.1"); }
            finally { CultureInfo.CurrentCulture = culture; }
            Assert.False(Host.Resolve("Canvas/MainMenu/FreePrize/Claim").GetComponent<Button>().interactable);
            // Only a few seconds have passed since the claim, so the minutes-and-seconds text
            // still begins with 59:5.
            Assert.StartsWith("59:5", s.TextAt("Canvas/MainMenu/FreePrize/Timer"));
        }

        [Fact]
        public void NavigationOpensAnElementAndBackReopensThePreviousOne()
        {
            var s = new Session();
            // Opening About hides the main menu and Back brings it back, so only one of the two is
            // active at a time.
            Assert.True(s.Active("Canvas/MainMenu"));
            s.Run("click Canvas/MainMenu/About");
            Assert.True(s.Active("Canvas/About"));
            Assert.False(s.Active("Canvas/MainMenu"));
            s.Run("click Canvas/About/Back");
            Assert.True(s.Active("Canvas/MainMenu"));
            Assert.False(s.Active("Canvas/About"));
        }

        [Fact]
        public void LinksAreHiddenInThisBuild()
        {
            var s = new Session();
            // Each share link, the cross promotion, rate and more-games items must be inactive in
            // the built scene.
            foreach (var path in new[] { "Facebook", "VK", "Twitter" })
                Assert.False(s.Active("Canvas/MainMenu/Share/" + path));
            Assert.False(s.Active("Canvas/MainMenu/CrossPromo"));
            Assert.False(s.Active("Canvas/MainMenu/Rate"));
            Assert.False(s.Active("Canvas/MainMenu/MoreGames"));
            // The more-games button is inactive yet still present, and TextAt still reads its
            // label.
            Assert.Equal("更多精彩", s.TextAt("Canvas/MainMenu/MoreGames/Text (1)"));
        }

        [Fact]
        public void RewardButtonShowsTheToastWhileTheGameTypeIsOnline()
        {
            var s = new Session();
            // While GAMETYPE holds its start value, the reward button shows a toast through the
            // Android bridge and pays nothing, so money stays 0.
            var output = s.Run("click Canvas/MainMenu/RewardVideo");
            Assert.Contains("[android] edu.Ka.toast(\"暂未开启广告\")", output);
            Assert.Equal(0, Singleton<GameData>.Instance.moneyData.Money);

            // With the key deleted, the same click pays the reward of 40.
            PlayerPrefs.DeleteKey("GAMETYPE");
            s.Run("click Canvas/MainMenu/RewardVideo");
            Assert.Equal(40, Singleton<GameData>.Instance.moneyData.Money);
        }

        [Fact]
        public void SoundPlaysOnAnIdleSourceAndDropsUnknownNames()
        {
            var s = new Session();
            // Only lines written after this count are checked, so sounds from the menu's own start
            // can't interfere.
            int from = s.Lines.Count;
            SoundController.Instance.Play("coin", 1, 1);
            // An unknown clip name adds no line, so the slice holds just the coin line.
            SoundController.Instance.Play("no such clip", 1, 1);
            Assert.Equal("[sound] coin volume 1 pitch 1", Assert.Single(s.Lines.GetRange(from, s.Lines.Count - from)));

            // Every source busy: the sound is dropped.
            for (int i = 0; i < 3; i++) SoundController.Instance.Play("coin", 1, 1);
            // CaptureWhile returns only the lines the win call adds, so the earlier coin lines
            // can't match.
            Assert.DoesNotContain("[sound]", CaptureWhile(s, () => SoundController.Instance.Play("win", 1, 1)));
        }

        /// <summary>
        /// Collects the session log lines appended while act runs, found by comparing the Lines
        /// count before and after it.
        /// </summary>
        static string CaptureWhile(Session s, System.Action act)
        {
            int from = s.Lines.Count;
            act();
            return string.Join("\n", s.Lines.GetRange(from, s.Lines.Count - from));
        }
    }
}
