/*
 * Opens the game scene's menus through Session commands and checks GameData (customization, money,
 * upgrades, skills) together with Time.timeScale. Each menu opened here sets timeScale to 0 and
 * closing it sets 1 again. Several tests Restart the session to show that the changed values were
 * saved and read back. Data is a shortcut to the GameData singleton.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Example;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Menu.Upgrades;
using VallaTra.Skills;
using VallaTra.Utils;
using Xunit;

namespace Tests
{
    /// <summary>The game scene's menus (name and gender, tutorial, upgrades, customization, rewards, map) through the start program's commands.</summary>
    public class GameMenuTests
    {
        static GameData Data => Singleton<GameData>.Instance;

        [Fact]
        public void FirstLaunchAsksForANameAndAGender()
        {
            // firstLaunch brings up NameAndSexMenu with time stopped.
            var s = Session.InGame(firstLaunch: true);
            Assert.True(s.Active("Canvas/NameAndSexMenu"));
            Assert.Equal(0, Time.timeScale);
            // A one-letter name and no gender give both messages joined into one.
            s.Run("type Canvas/NameAndSexMenu/NameInput A", "click Canvas/NameAndSexMenu/Start");
            Assert.Equal("The name is too short. Also choose male or female.", s.TextAt("Canvas/NameAndSexMenu/Message/Text"));
            // With the name fixed, only the gender message is left and the menu stays open.
            s.Run("type Canvas/NameAndSexMenu/NameInput Rex", "click Canvas/NameAndSexMenu/Start");
            Assert.Equal("Choose male or female.", s.TextAt("Canvas/NameAndSexMenu/Message/Text"));
            Assert.True(s.Active("Canvas/NameAndSexMenu"));

            // Choosing Female and Start closes the menu, resumes time, clears firstLaunch and
            // stores the name and gender.
            s.Run("click Canvas/NameAndSexMenu/Female", "click Canvas/NameAndSexMenu/Start");
            Assert.False(s.Active("Canvas/NameAndSexMenu"));
            Assert.Equal(1, Time.timeScale);
            Assert.False(Data.customiztionData.firstLaunch);
            var player = Data.skillData.GetPlayerStats();
            Assert.Equal(("Rex", SkillData.Gender.Female), (player.Name, player.gender));
            // 1.2 seconds later the first tutorial step appears.
            s.Run("wait 1.2");
            Assert.Equal("Drag the joystick to walk around.", s.TextAt("Canvas/GameMessage/Message/Text"));

            s.Restart();
            // After Restart, Play from the main menu skips the name menu and keeps the saved name.
            s.Run("click Canvas/MainMenu/Play", "wait 0.5");
            Assert.False(s.Active("Canvas/NameAndSexMenu"));
            Assert.Equal("Rex", Data.skillData.GetPlayerStats().Name);
        }

        [Fact]
        public void TheTutorialRunsItsTwelveStepsOnce()
        {
            var s = Session.InGame(firstLaunch: true);
            // Counted step texts: the first, then the walk, attack and jump steps, three plain
            // steps, the family step and four more, making 1 + 1 + 1 + 3 + 1 + 1 + 4 = 12.
            s.Run("click Canvas/NameAndSexMenu/Male", "click Canvas/NameAndSexMenu/Start", "wait 1.2");
            const string next = "click Canvas/GameMessage/Message/Next", text = "Canvas/GameMessage/Message/Text";
            var shown = new System.Collections.Generic.List<string> { s.TextAt(text) };
            Assert.Equal(0, Time.timeScale);
            // A joystick drag and release completes the walk step before Next.
            s.Run("drag Canvas/JoystickArea 200 230", "wait 0.1", "up Canvas/JoystickArea", next, "wait 1.2");
            shown.Add(s.TextAt(text));
            s.Run("press Fire1", next, "wait 1.2");
            shown.Add(s.TextAt(text));
            s.Run("press Jump", next, "wait 1.2");
            for (int i = 0; i < 3; i++)
            {
                shown.Add(s.TextAt(text));
                // The second of these three steps is left with Close rather than Next.
                s.Run(i == 1 ? "click Canvas/GameMessage/Message/Close" : next, "wait 0.5");
            }
            shown.Add(s.TextAt(text));
            // The family step waits for the HUD Family button, and the panel is then closed again.
            s.Run("click Canvas/HUD/Family", "wait 0.1");
            shown.Add(s.TextAt(text));
            s.Run("click Canvas/FamilyPanel/Window/Close", "wait 0.5");
            for (int i = 0; i < 4; i++)
            {
                shown.Add(s.TextAt(text));
                s.Run(next, "wait 0.5");
            }
            var localization = Singleton<VallaTra.LocalizationService>.Instance;
            // The texts shown, in order, must equal MenuParts.StepKeys run through the
            // localization service.
            Assert.Equal(MenuParts.StepKeys.Select(localization.GetTextByKey), shown);
            Assert.False(s.Active("Canvas/GameMessage/Message"));
            Assert.Equal(1, Time.timeScale);
            // showTutorial is cleared, so after Restart no tutorial message returns.
            Assert.False(Data.customiztionData.showTutorial);

            s.Restart();
            s.Run("click Canvas/MainMenu/Play", "wait 2");
            Assert.False(s.Active("Canvas/GameMessage/Message"));
        }

        [Fact]
        public void UpgradesCostMoneyRaiseTheLevelAndRecomputeThePlayer()
        {
            var s = Session.InGame();
            s.Run("click Canvas/HUD/Upgrades");
            Assert.Equal(0, Time.timeScale);
            const string row = "Canvas/UpgradePanel/Window/Container/UpgradeElement(Clone)";
            // Five upgrade rows. The first is Health at a price of 100, which cannot be bought
            // with no money.
            Assert.Equal(5, Object.FindObjectsOfType<UpgradeElement>().Length);
            Assert.Equal("Health", s.TextAt(row + "/Name"));
            Assert.Equal("100", s.TextAt(row + "/Price"));
            Assert.Contains("not interactable", s.Run("click " + row + "/Buy"));

            Data.moneyData.Money = 300;
            // The short wait lets the Buy button pick up the new balance.
            s.Run("wait 0.04", "click " + row + "/Buy");
            // 300 - 100 leaves 200, the Health level becomes 1 and MaxHealth rises from 20 to 22.
            Assert.Equal(200, Data.moneyData.Money);
            Assert.Equal(1, Data.upgradeData[0].CurrentUpgradeLevel);
            Assert.Equal(22, GameState.instance.player.MaxHealth);
            s.Run("wait 0.04");
            // The next level is priced at 260.
            Assert.Equal("260", s.TextAt(row + "/Price"));
            // The Enabled pips are counted including inactive ones: five in all, one lit for level
            // 1.
            var pips = Host.Resolve(row + "/Indicators").GetComponentsInChildren<Transform>(true).Where(t => t.name == "Enabled").ToList();
            Assert.Equal(5, pips.Count);
            Assert.Equal(1, pips.Count(t => t.gameObject.activeSelf));

            s.Restart();
            // After Restart the level and the balance are read back from the save.
            Assert.Equal(1, Data.upgradeData[0].CurrentUpgradeLevel);
            Assert.Equal(200, Data.moneyData.Money);
        }

        [Fact]
        public void UpgradePriceGrowsWithTheLevelAndStopsAtTheCap()
        {
            var s = Session.InGame();
            var life = Data.upgradeData[0];
            // Prices run 100, 260 and 540 for levels 0, 1 and 2.
            life.CurrentUpgradeLevel = 2;
            Assert.Equal(540, life.Price);
            // At MaxUpgradeLevel, ApplyUpgrade changes neither the level nor the money, however
            // much money there is.
            life.CurrentUpgradeLevel = life.MaxUpgradeLevel;
            Data.moneyData.Money = 100000;
            var element = new GameObject("Row").AddComponent<UpgradeElement>();
            element.ApplyUpgrade(life);
            Assert.Equal(life.MaxUpgradeLevel, life.CurrentUpgradeLevel);
            Assert.Equal(100000, Data.moneyData.Money);
        }

        [Fact]
        public void SkinsAndHatsAreChosenBoughtAndTheOwnedOnesComeBackOnClose()
        {
            var s = Session.InGame();
            const string menu = "Canvas/CustomizationMenu/Container/";
            s.Run("click Canvas/HUD/Customization");
            Assert.Equal(0, Time.timeScale);
            // Stepping left shows a skin priced at 500, which cannot be bought.
            s.Run("click " + menu + "SkinLeft");
            Assert.Equal("500", s.TextAt(menu + "SkinPrice"));
            Assert.Contains("not interactable", s.Run("click " + menu + "BuySkin"));
            // One step right returns to an owned skin, so there is no buy button.
            s.Run("click " + menu + "SkinRight");
            Assert.False(s.Active(menu + "BuySkin"));
            // Another step right reaches the skin priced at 100.
            s.Run("click " + menu + "SkinRight");
            Assert.Equal("100", s.TextAt(menu + "SkinPrice"));

            Data.moneyData.Money = 150;
            // 150 - 100 leaves 50. The skin is marked bought and becomes the current one.
            s.Run("click " + menu + "BuySkin");
            Assert.Equal(50, Data.moneyData.Money);
            Assert.True(Data.customiztionData.skins[1].bought);
            Assert.Equal(1, Data.customiztionData.skinCurrentIndex);

            // Stepping the hat right previews a cap on the player's head at a price of 150.
            s.Run("click " + menu + "HatRight");
            Assert.Equal("150", s.TextAt(menu + "HatPrice"));
            Assert.NotNull(Host.Resolve("Player/CG/Pelvis/Spine/Spine1/Spine2/Neck/Head/Cap(Clone)"));
            // The menu closes on an unbought skin and an unbought hat. Both fall back to the owned
            // ones: skin 1, hat 0, the cap removed and the skin1 texture on the mesh.
            s.Run("click " + menu + "SkinRight", "click " + menu + "Close", "wait 0.1");
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(1, Data.customiztionData.skinCurrentIndex);
            Assert.Equal(0, Data.customiztionData.hatCurrentIndex);
            Assert.Null(Host.Resolve("Player/CG/Pelvis/Spine/Spine1/Spine2/Neck/Head/Cap(Clone)"));
            var skin = GameState.instance.player.transform.Find("Mesh").GetComponent<SkinnedMeshRenderer>().material.GetTexture("_MainTex");
            Assert.Equal("skin1", skin.name);
            // Reopened, it shows the owned skin with no buy button left from the unbought one.
            s.Run("click Canvas/HUD/Customization");
            Assert.False(s.Active(menu + "BuySkin"));
            // The bought flag survives Restart.
            s.Restart();
            Assert.True(Data.customiztionData.skins[1].bought);
        }

        [Fact]
        public void HoldingARotateButtonTurnsTheModel()
        {
            var s = Session.InGame();
            s.Run("click Canvas/HUD/Customization");
            var model = Host.Resolve("CustomizationStage/Model").transform;
            // Holding RotateRight for half a second turns the model more than five degrees. The
            // show output has an x rotation of 0, so only the yaw changes.
            s.Run("down Canvas/CustomizationMenu/Container/RotateRight", "wait 0.5");
            float turned = model.rotation.eulerAngles.y;
            Assert.True(turned > 5);
            Assert.Contains(" rot=(0, ", s.Run("show CustomizationStage/Model"));
            // Once the button is released the yaw stays the same, to three decimals.
            s.Run("up Canvas/CustomizationMenu/Container/RotateRight", "wait 0.5");
            Assert.Equal(turned, model.rotation.eulerAngles.y, 3);
        }

        [Fact]
        public void InterstitialsAreLoggedAndTheRewardPaysByEconomyLevel()
        {
            var s = Session.InGame();
            // The log line for a shown interstitial appears in the session output once the game is
            // up.
            Assert.Contains("====>显示插屏", s.Output);
            PlayerPrefs.DeleteKey("GAMETYPE");
            // At economy level 3 the reward video pays 120 money.
            Data.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel = 3;
            s.Run("click Canvas/HUD/Upgrades", "click Canvas/UpgradePanel/Window/RewardVideo");
            Assert.Equal(120, Data.moneyData.Money);
        }

        [Fact]
        public void TheMapOpensCentredOnThePlayerWithTopDownIcons()
        {
            var s = Session.InGame();
            // The minimap starts anchored at (-45, -80).
            Assert.Equal(new Vector2(-45, -80), ((RectTransform)Host.Resolve("Canvas/HUD/MiniMap").transform).anchoredPosition);
            s.Run("click Canvas/HUD/Map");
            Assert.Equal(0, Time.timeScale);
            Assert.True(s.Active("Canvas/MapBack"));
            // The player at the camera's centre lands mid-content: -0.5 x 1400 + 350, 0.5 x 1400 - 350.
            Assert.Equal(new Vector2(-350, 350), ((RectTransform)Host.Resolve("Canvas/MapBack/MapWindow/Scroll View/Content").transform).anchoredPosition);
            s.Run("wait 0.1");
            // After a tenth of a second the player's map icon is turned to Euler (-90, -180, 0).
            Assert.True(Quaternion.Euler(-90, -180, 0) == Host.Resolve("PlayerMapIcon").transform.rotation);
            // Closing the map hides it and resumes time.
            s.Run("click Canvas/MapBack/MapWindow/Close");
            Assert.False(s.Active("Canvas/MapBack"));
            Assert.Equal(1, Time.timeScale);
        }
    }
}
