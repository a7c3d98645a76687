// The game scene's menus: first-launch name and gender, the tutorial and its message window, the
// upgrade shop with its row prefab, skin and hat customization with the rotation buttons, and the map.
using UnityEngine;
using UnityEngine.UI;
using Vallatra.Ad;
using VallaTra.Game;
using VallaTra.Menu.Customization;
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using static Example.Build;

namespace Example
{
    public static class MenuParts
    {
        /// <summary>
        /// Map icons and the map camera share this layer: the camera's culling mask is built from
        /// it, so the map texture shows only objects on this layer. The mask 1 &lt;&lt; 12 is 4096,
        /// a value with only bit 12 set.
        /// </summary>
        public const int MapIconLayer = 12;

        /// <summary>The tutorial's steps: the localization keys of each message, in order.</summary>
        public static readonly string[] StepKeys =
        {
            "tutorialMove", "tutorialAttack", "tutorialJump", "tutorialHealth", "tutorialEnergy", "tutorialXp",
            "tutorialFamilyOpen", "tutorialFamilyPanel", "tutorialQuests", "tutorialMap", "tutorialShop", "tutorialEnd"
        };

        /// <summary>
        /// Build order matters here. The message window comes first because the tutorial takes its
        /// two buttons. The tutorial comes before the name-and-gender menu, which holds a reference
        /// to it. The one disabled avatar camera is shared by that menu and the customization
        /// components.
        /// </summary>
        public static void Create(GameScene.Parts p)
        {
            var canvas = p.Canvas;
            // The camera sits at (0, 2, 3) and is switched off, so it never draws to the screen by
            // itself. It is handed to the name, skin and avatar components, which keep a reference
            // to it.
            var avatarCamera = Obj("AvatarCamera", new Vector3(0, 2, 3)).Add<Camera>();
            avatarCamera.enabled = false;
            // The culling mask has only the player layer's bit set, so this camera sees the player
            // model and nothing else.
            avatarCamera.cullingMask = 1 << GameScene.PlayerLayer;

            var message = Message(p);
            var tutorial = Obj("Tutorial").Add<Tutorial>();
            tutorial.message = message;
            // Transform.Find takes a path relative to the canvas. A missing path gives null here
            // without an error.
            tutorial.joystickDragGesture = canvas.Find("JoystickArea/Knob");
            tutorial.nextStepButton = message.closeButton;
            tutorial.nextStepButton2 = message.closeButton2;
            // Unlike the knob lookup, a missing "Family" child throws a NullReferenceException at
            // the GetComponent call, not later.
            tutorial.familyButton = p.Hud.Find("Family").GetComponent<Button>();
            tutorial.familyCloseButton = canvas.Find("FamilyPanel/Window/Close").GetComponent<Button>();
            // The step array is sized from StepKeys, so adding a key adds a step. Each short key
            // is the full key plus "Short"; for example, "tutorialMove" becomes
            // "tutorialMoveShort".
            tutorial.tutorialSteps = new TutorialStep[StepKeys.Length];
            for (int i = 0; i < StepKeys.Length; i++)
                tutorial.tutorialSteps[i] = new TutorialStep
                {
                    localizationMessage = StepKeys[i], shortLocalizationMessage = StepKeys[i] + "Short",
                    setActiveElements = new GameObject[0], setInActiveElements = new GameObject[0]
                };
            // An empty array, not null, so this list has no steps to walk.
            tutorial.tutorialWebSteps = new TutorialStep[0];

            // These run after the tutorial is filled, and each builds its own canvas children.
            // Customization and Map both add components to the same canvas GameObject.
            NameAndSex(p, avatarCamera, tutorial);
            Upgrades(p);
            Customization(p, avatarCamera);
            Map(p);
        }

        /// <summary>Rewarded-video button; its reward is set by the menu it sits in.</summary>
        static RewardVideoButton Reward(Transform parent)
        {
            // The "+40" label is button text only. Each call makes a new button with its own
            // RewardVideoButton on the same GameObject, so the upgrade and skin windows do not
            // share one.
            var b = Button(parent, "RewardVideo", "+40");
            return b.gameObject.Add<RewardVideoButton>();
        }

        static GameMessage Message(GameScene.Parts p)
        {
            // GameMessage sits on the outer holder. messageObject points at the inner box, so the
            // object it refers to is not the one carrying the component.
            var holder = UI("GameMessage", p.Canvas).transform;
            var box = UI("Message", holder, false).transform;
            var m = holder.gameObject.Add<GameMessage>();
            m.messageObject = box.gameObject;
            m.messageText = Text(box, "Text");
            m.shortDescriptionText = Text(box, "Short");
            // The tutorial takes these same two buttons as its next-step buttons, so renaming or
            // replacing them here changes both.
            m.closeButton = Button(box, "Next", "OK");
            m.closeButton2 = Button(box, "Close", "X");
            m.Set("timeController", p.Time);
            // The message is registered on the scene state under the key "gameMessage", where
            // other parts can reach it by that name.
            p.State.Set("gameMessage", m);
            return m;
        }

        static void NameAndSex(GameScene.Parts p, Camera avatarCamera, Tutorial tutorial)
        {
            // The controller for this menu is added to the canvas, not to the menu object. It
            // receives the menu through its customizationMenu field.
            var menu = UI("NameAndSexMenu", p.Canvas, false).transform;
            UI("HeaderBack", menu);
            var input = UI("NameInput", menu).Add<InputField>();
            input.textComponent = Text(input.transform, "Text");
            var messageBox = UI("Message", menu, false).transform;
            // messageBox.parent is the menu itself, so the fade component sits on the menu. Its
            // objectToFade is the inner message box with its text.
            var fade = messageBox.parent.gameObject.Add<GUITextFadeOut>()
                .Set("objectToFade", messageBox.gameObject).Set("textUI", Text(messageBox, "Text"));
            p.Canvas.gameObject.Add<CustomizationSexAndName>()
                .Set("cameraAvatar", avatarCamera).Set("tutorial", tutorial).Set("time", p.Time)
                .Set("customizationMenu", menu.gameObject).Set("input", input)
                .Set("male", Button(menu, "Male", "Male")).Set("female", Button(menu, "Female", "Female"))
                .Set("startGame", Button(menu, "Start", "Start")).Set("textMessage", fade);
        }

        static void Upgrades(GameScene.Parts p)
        {
            // Three levels of nesting: the panel is the object the controller is given to show,
            // the window is its RectTransform, and the container receives the rows.
            var panel = UI("UpgradePanel", p.Canvas, false).transform;
            var window = UI("Window", panel).transform;
            var container = UI("Container", window).transform;
            // The controller gets its own scene object. Its open button lives on the HUD, while
            // its close button, money text and reward button live inside the window.
            Obj("UpgradeController").Add<UpgradeController>()
                .Set("upgradeRect", (RectTransform)window).Set("upgradePrefab", UpgradeRow()).Set("container", container)
                .Set("upgradeGameobject", panel.gameObject)
                .Set("openButton", Button(p.Hud, "Upgrades", "Shop")).Set("closeButton", Button(window, "Close", "X"))
                .Set("moneyText", Text(window, "Money")).Set("reward", Reward(window)).Set("time", p.Time);
        }

        /// <summary>
        /// Both the row and the indicator are built with no parent and turned into assets. The row
        /// is the prefab the upgrade controller fills its container with, and the indicator is the
        /// prefab each row fills its indicator container with.
        /// </summary>
        static GameObject UpgradeRow()
        {
            var row = UI("UpgradeElement", null);
            var pips = UI("Indicators", row.transform);
            pips.Add<HorizontalLayoutGroup>();
            // The indicator is made separately, not under the row, so it becomes its own asset
            // rather than a child of the row prefab.
            var pip = UI("Indicator", null);
            pip.Add<Image>();
            // The indicator carries two images: its own background Image and an "Enabled" child
            // image on top.
            Image(pip.transform, "Enabled");
            row.Add<UpgradeElement>()
                .Set("avatar", Image(row.transform, "Avatar")).Set("priceText", Text(row.transform, "Price"))
                .Set("buyButton", Button(row.transform, "Buy", "Buy")).Set("nameText", Text(row.transform, "Name"))
                .Set("descriptionText", Text(row.transform, "Description"))
                .Set("indicatorContainer", pips.transform).Set("indicatorPrefab", EngineHost.MakeAsset(pip));
            // The indicator asset is made inside the Set chain above, before the row itself
            // becomes an asset.
            return EngineHost.MakeAsset(row);
        }

        static void Customization(GameScene.Parts p, Camera avatarCamera)
        {
            // Both lookups below use fixed child paths on the player. If the "Mesh" child is
            // renamed, Find gives null and the GetComponent call throws.
            var player = p.Player.transform;
            var mesh = player.Find("Mesh").GetComponent<SkinnedMeshRenderer>();
            var menu = UI("CustomizationMenu", p.Canvas, false).transform;
            var window = UI("Container", menu).transform;
            UI("Rotate Piggy", window);

            // The hat controller is kept in a variable because the skin controller receives it as
            // its hatDress field.
            var hats = p.Canvas.gameObject.Add<CustomizationHatController>()
                .Set("rightButtonChangeDress", Button(window, "HatRight", ">")).Set("leftButtonChangeDress", Button(window, "HatLeft", "<"))
                .Set("buyDressButton", Button(window, "BuyHat", "Buy")).Set("dressPriceText", Text(window, "HatPrice"))
                .Set("playerHead", player.Find("CG/Pelvis/Spine/Spine1/Spine2/Neck/Head"));

            // The stage is placed 50 units below the origin, with the rotating model as its child.
            var stage = Obj("CustomizationStage", new Vector3(0, -50, 0));
            var model = Obj("Model", stage.transform);
            // The rotate buttons get EventTriggerCallbacks on their own GameObjects, and those
            // components, not the Buttons, are what the rotation component receives.
            var rotateRight = Button(window, "RotateRight", ">>").gameObject.Add<EventTriggerCallbacks>();
            var rotateLeft = Button(window, "RotateLeft", "<<").gameObject.Add<EventTriggerCallbacks>();
            // rotationSpeed is set to 90, and the rotation acts on the model child, not on the
            // stage.
            stage.Add<CustomizationCharacterRotation>()
                .Set("rotationObj", model.transform).Set("rotationSpeed", 90f)
                .Set("rightButton", rotateRight).Set("leftButton", rotateLeft);

            // PlayerCustomization is kept so the skin controller can receive it. Its avatar
            // RawImage is placed on the HUD.
            var custom = p.Canvas.gameObject.Add<PlayerCustomization>()
                .Set("avatar", UI("PlayerAvatar", p.Hud).Add<RawImage>()).Set("cameraAvatar", avatarCamera)
                .Set("playerSkinnedMeshRenderer", mesh);
            // customizationElement is the window's "X" close button. The skin controller also gets
            // the open button on the HUD, the player's Animator and the mesh transform.
            p.Canvas.gameObject.Add<CustomizationSkinController>()
                .Set("customizationRect", (RectTransform)window).Set("imageCamera", avatarCamera)
                .Set("customizationCharAnimator", p.Player.GetComponent<Animator>()).Set("playerModelTransform", mesh.transform)
                .Set("customizationButton", Button(p.Hud, "Customization", "Skins")).Set("customizationMenu", menu.gameObject)
                .Set("customizationElement", Button(window, "Close", "X"))
                .Set("rightButtonChangeSkin", Button(window, "SkinRight", ">")).Set("leftButtonChangeSkin", Button(window, "SkinLeft", "<"))
                .Set("buySkinButton", Button(window, "BuySkin", "Buy")).Set("priceText", Text(window, "SkinPrice"))
                .Set("gameTime", p.Time).Set("hatDress", hats).Set("reward", Reward(window)).Set("playerCustomization", custom);
        }

        static void Map(GameScene.Parts p)
        {
            // The camera sits 150 units up, and Euler(90, 0, 0) points it straight down. Its view
            // is on the XZ plane around the origin.
            var camera = Obj("MapCamera", new Vector3(0, 150, 0));
            camera.transform.rotation = Quaternion.Euler(90, 0, 0);
            var renderCamera = camera.Add<Camera>();
            renderCamera.orthographic = true;
            // An orthographic size of 100 is half the view height, giving 200 world units. With
            // the square 700×700 texture, the view is also 200 wide: x and z from −100 to 100,
            // about 3.5 pixels per unit.
            renderCamera.orthographicSize = 100;
            renderCamera.cullingMask = 1 << MapIconLayer;
            // The third argument is a 24-bit depth buffer. The camera renders into this texture
            // instead of the screen.
            renderCamera.targetTexture = new RenderTexture(700, 700, 24) { name = "MapTexture" };

            var mini = UI("MiniMap", p.Hud);
            // The same render texture feeds both the HUD minimap and the scroll content below, so
            // both show one live picture.
            mini.Add<RawImage>().texture = renderCamera.targetTexture;
            var back = UI("MapBack", p.Canvas, false).transform;
            var window = UI("MapWindow", back).transform;
            var view = UI("Scroll View", window).transform;
            var content = UI("Content", view);
            ((RectTransform)content.transform).sizeDelta = new Vector2(1400, 1400);
            content.Add<RawImage>().texture = renderCamera.targetTexture;
            p.Canvas.gameObject.Add<MapController>()
                .Set("renderCamera", renderCamera).Set("mapGameobject", back.gameObject).Set("mapRect", (RectTransform)window)
                .Set("openButton", Button(p.Hud, "Map", "Map")).Set("closeButton", Button(window, "Close", "X"))
                .Set("time", p.Time).Set("content", (RectTransform)content.transform).Set("skrollView", (RectTransform)view);

            // The player's icon follows the player and turns with it while the map camera sees it.
            var icon = Obj("PlayerMapIcon");
            // The icon is put on the map layer so the map camera, which culls everything else,
            // draws it.
            icon.layer = MapIconLayer;
            icon.Add<SpriteRenderer>().sprite = Sprite("playerIcon");
            icon.Add<MapObject>().target = p.Player.transform;
            icon.Add<MapObjectRotation>();
        }
    }
}
