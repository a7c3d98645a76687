// The "menu" scene, built in code as the saved scene holds it.
using RennoNo.Menu;
using RennoNo.Utilites;
using UnityEngine;
using UnityEngine.UI;
using Vallatra.Ad;
using VallaTra;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Menu;
using VallaTra.Menu.FreePrize;
using VallaTra.Menu.Settings;
using VallaTra.Rewards;
using VallaTra.Sound;
using VallaTra.Utils;
using static Example.Build;

namespace Example
{
    public static class MenuScene
    {
        /// <summary>
        /// Order: the data and service singletons come first, then the sounds, the main canvas and
        /// menu, settings, loader, free prize, rewarded video, navigation and links.
        /// </summary>
        public static void Create()
        {
            // The singletons come first, so they are awake before anything asks for them.
            var gameData = Obj("GameData");
            // GameData and SaveData share one GameObject. The saveData field is given the
            // component added beside it.
            var data = gameData.Add<GameData>();
            data.upgradeData = Assets.Upgrades();
            data.customiztionData = Assets.Customization();
            data.moneyData = Assets.Money();
            data.levelData = Assets.Levels();
            data.skillData = Assets.Skills();
            data.saveData = gameData.Add<SaveData>();
            Obj("LocalizationService").Add<LocalizationService>();
            Obj("HeyzapAd").Add<HeyzapAd>();

            Sounds();

            // The canvas has no parent, so it is a root object of the scene.
            var canvas = UI("Canvas", null).transform;
            var main = UI("MainMenu", canvas).transform;
            // Menu fields are assigned directly. The settings window, its close button and the
            // loader are filled in further down.
            var menu = main.gameObject.Add<Menu>();
            menu.playButton = Button(main, "Play", "Play");
            menu.settings = Button(main, "Settings", "Settings");
            var money = Text(main, "Money", "0");
            // The money label starts at "0" and is handed to MoneyTextRefresh.
            main.gameObject.Add<MoneyTextRefresh>().Set("moneyText", money);

            // Settings: the controllers sit on the holder, so they start with the scene; the window opens and closes.
            var settingsHolder = UI("Settings", canvas).transform;
            var window = UI("Window", settingsHolder, false).transform;
            // The menu gets the inner window, not the holder, so the holder and its controllers
            // are not the object the menu is given.
            menu.settingsObject = window.gameObject;
            menu.closeSettings = Button(window, "Close", "Close");
            var quality = UI("Quality", window).transform;
            settingsHolder.gameObject.Add<GraphicSettingsController>()
                .Set("moveLeftButton", Button(quality, "Left", "<"))
                .Set("moveRightButton", Button(quality, "Right", ">"))
                .Set("textCurrentQuailty", Text(quality, "Label"));
            var sound = UI("Sound", window).transform;
            settingsHolder.gameObject.Add<SoundSettings>()
                .Set("moveLeftButton", Button(sound, "Left", "<"))
                .Set("moveRightButton", Button(sound, "Right", ">"))
                .Set("textCurrentState", Text(sound, "Label"));

            // Loading screen.
            var loading = UI("Loading", canvas, false).transform;
            // A Filled image with fillAmount 0 starts empty. A fillAmount of 0.5 would show half
            // the bar.
            var fill = Image(loading, "Fill");
            fill.type = UnityEngine.UI.Image.Type.Filled;
            fill.fillAmount = 0;
            // The loader is a separate scene object. Menu reaches it through its loader field.
            menu.loader = Obj("SceneLoader").Add<SceneLoader>()
                .Set("loading", loading.gameObject).Set("loadingProgress", fill).Set("image", Image(loading, "Background"));

            FreePrize(canvas, main);

            // Rewarded video.
            var reward = Button(main, "RewardVideo", "+40");
            // A single rewarded button is made, and RewardController gets it as a one-element
            // array.
            var rewardButton = reward.gameObject.Add<RewardVideoButton>();
            Obj("RewardController").Add<RewardController>().Set("buttons", new[] { rewardButton });

            Navigation(canvas, main);

            // Links.
            var share = UI("Share", main).transform;
            var refs = share.gameObject.Add<ShareRefs>();
            refs.facebookButton = Button(share, "Facebook");
            refs.vkButton = Button(share, "VK");
            refs.twitterButton = Button(share, "Twitter");
            var promo = Button(main, "CrossPromo", "More games");
            promo.gameObject.Add<CrossPromoRef>().button = promo;
            Button(main, "Rate", "Rate").gameObject.Add<RateApp>();
            // This button gets no label argument. Its only text is the "Text (1)" child added
            // next.
            var more = Button(main, "MoreGames");
            Text(more.transform, "Text (1)");
            var openUrl = more.gameObject.Add<OpenURL>();
            openUrl.button = more;
            openUrl.url = "https://example.com/more-games";
        }

        /// <summary>
        /// Each Add call puts another AudioSource on the same GameObject, so the loop leaves four,
        /// and SoundController gets all four as one array.
        /// </summary>
        static void Sounds()
        {
            var go = Obj("SoundController");
            var sources = new AudioSource[4];
            for (int i = 0; i < sources.Length; i++) sources[i] = go.Add<AudioSource>();
            go.Add<SoundController>().Set("sources", sources).Set("sounds", Assets.Sounds());
        }

        /// <summary>
        /// The prize button lives in the main menu, but its result window is a direct child of the
        /// canvas. That keeps the window outside main.
        /// </summary>
        static void FreePrize(Transform canvas, Transform main)
        {
            var prize = UI("FreePrize", main).transform;
            var window = UI("PrizeWindow", canvas, false).transform;
            var manager = prize.gameObject.Add<FreePrizeManager>();
            manager.imageBackground = Image(prize, "Background");
            manager.freePrizeIcon = Image(prize, "Icon");
            manager.timeRewardText = Text(prize, "Timer");
            manager.getRewardButton = Button(prize, "Claim", "Free prize");
            manager.rewardObject = window.gameObject;
            manager.prizeText = Text(window, "Prize");
            manager.closePrizeMenuButton = Button(window, "Close", "OK");
        }

        /// <summary>
        /// Two navigation elements sit under one controller, and the main screen is the start
        /// element. Both elements ask to close all other windows. Empty arrays, not null, mean the
        /// main screen has no buttons and opens nothing else.
        /// </summary>
        static void Navigation(Transform canvas, Transform main)
        {
            var nav = Obj("Navigation");
            var mainElement = Obj("MainScreen", nav.transform).Add<NavigationElement>()
                .Set("element", main.gameObject).Set("otherNavigationElementsToOpen", new NavigationElement[0])
                .Set("openButtons", new Button[0]).Set("closeAllOtherWindows", true);
            var about = UI("About", canvas, false).transform;
            Text(about, "Text", "About this game");
            // The About screen opens from a button in the main menu. Being a
            // BackButtonNavigationElement, it also takes a back button inside the About window.
            Obj("AboutScreen", nav.transform).Add<BackButtonNavigationElement>()
                .Set("element", about.gameObject).Set("otherNavigationElementsToOpen", new NavigationElement[0])
                .Set("openButtons", new[] { Button(main, "About", "About") }).Set("closeAllOtherWindows", true)
                .Set("backButton", Button(about, "Back", "Back"));
            nav.Add<NavigationController>().Set("startElement", mainElement);
        }
    }
}
