// The "game" scene, built in code as the saved scene holds it: the game state, the player, the pool
// and its prefabs, spawners, HUD, menus, camera and sounds.
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using VallaTra.Data.Levels;
using VallaTra.Game;
using VallaTra.Menu.Upgrades;
using VallaTra.Skills;
using VallaTra.Sound;
using VallaTra.Utils;
using static Example.Build;

namespace Example
{
    public static class GameScene
    {
        /// <summary>
        /// Masks below are 1 &lt;&lt; layer. For example, GroundLayer 8 gives mask 256 and
        /// WaterLayer 4 gives mask 16.
        /// </summary>
        public const int GroundLayer = 8, PlayerLayer = 9, BotLayer = 10, ItemLayer = 11, WaterLayer = 4;

        /// <summary>What one build made, for the builders of the later parts.</summary>
        public sealed class Parts
        {
            public GameState State;
            public Player Player;
            public Transform Canvas;
            public Transform Hud;
            public GameTimeController Time;
            public PopupController Popups;
            public SceneLoader Loader;
            public Camera Camera;
            public ObjectPoolManager Pool;
            public GameObject WinMenu;
            /// <summary>
            /// Each builder adds its prefabs here. Create makes them assets and hands them to the
            /// pool at the end.
            /// </summary>
            public readonly System.Collections.Generic.List<GameObject> Prefabs = new System.Collections.Generic.List<GameObject>();
        }

        /// <summary>
        /// The order matters. Popups need the camera. The HUD needs the state and the player.
        /// Spawners need the popups and the player's Character. The family parts need the canvas,
        /// the HUD and the time.
        /// </summary>
        public static void Create()
        {
            var p = new Parts();

            var stateGo = Obj("GameState");
            p.State = stateGo.Add<GameState>();
            // A multiplier of 1 leaves scores as earned.
            p.State.scoresMultilplier = 1;
            p.State.skillController = stateGo.Add<SkillController>();
            p.Pool = Obj("ObjectPoolManager").Add<ObjectPoolManager>();

            var ground = Obj("Ground", new Vector3(0, -0.5f, 0));
            ground.layer = GroundLayer;
            // The box is centred at y = -0.5 and is 1 high, so its top lies at y = 0, where the
            // player starts.
            ground.Add<BoxCollider>().size = new Vector3(2000, 1, 2000);
            var water = Obj("Lake", new Vector3(-60, -0.4f, -60));
            water.layer = WaterLayer;
            // The lake's centre is at -0.4, so its top rises 0.1 above the ground.
            water.Add<BoxCollider>().size = new Vector3(20, 1, 20);

            p.Time = Obj("GameTimeController").Add<GameTimeController>();
            Camera(p);
            Player(p);
            SecondCharacter();
            Sounds();
            p.Popups = Obj("PopupController").Add<PopupController>();
            p.Popups.gameCamera = p.Camera;
            Hud(p);
            Prefabs(p);
            Spawners(p);
            Props();
            FamilyParts.Create(p);
            MenuParts.Create(p);
            QuestParts.Create(p);
            // This must come after every builder that adds prefabs, or late additions would stay
            // scene objects.
            foreach (var go in p.Prefabs) EngineHost.MakeAsset(go);
            p.Pool.Set("prefabs", p.Prefabs);
        }

        static void Camera(Parts p)
        {
            var go = Obj("Main Camera", new Vector3(0, 12, -14));
            go.tag = "MainCamera";
            go.transform.rotation = Quaternion.Euler(40, 0, 0);
            p.Camera = go.Add<Camera>();
            // Every layer except the map icons' is drawn. The icons are left to the map's own
            // view.
            p.Camera.cullingMask = ~(1 << MenuParts.MapIconLayer);
            // One entry per layer, 32 in all. Every entry is 0.
            go.Add<CameraCullDistances>().Set("distances", new float[32]);
            go.Add<PlatformDependentCameraDistances>();
        }

        static void Player(Parts p)
        {
            var go = Obj("Player", new Vector3(0, 0, 0));
            go.tag = "Player";
            go.layer = PlayerLayer;
            var body = go.Add<BoxCollider>();
            body.center = new Vector3(0, 0.5f, 0);
            body.size = new Vector3(1, 1, 1.6f);
            var rb = go.Add<Rigidbody>();
            rb.mass = 40;
            var animator = go.Add<Animator>();
            // These clips call the player's sound methods by name, so renaming those methods
            // breaks the sounds.
            EngineHost.AddAnimationEvent(animator, "Attack1", "OnAttackSnd");
            EngineHost.AddAnimationEvent(animator, "Jump", "PlayJumpSound");
            var animal = go.Add<Animal>();
            animal.life = 20;
            go.Add<MalbersInput>();
            p.Player = go.Add<Player>().Set("animator", animator);
            go.Add<PlayerUpgrades>();
            Obj("Mesh", go.transform).Add<SkinnedMeshRenderer>().sharedMaterial = new Material((Shader)null) { name = "playerSkin" };

            // ItemController's player: a Character with no input, no damager and no ground probes, so it does nothing.
            go.Add<Character>().Set("checkGroundPos", new Transform[0]);

            // The bone path the family and quests look up, with the bite trigger on the jaw and two paws.
            var t = go.transform;
            // Each name is a child of the one before. t ends at Head, 0.8 up and 0.8 forward.
            foreach (var bone in new[] { "CG", "Pelvis", "Spine", "Spine1", "Spine2", "Neck", "Head" })
                t = Obj(bone, t).transform;
            t.localPosition = new Vector3(0, 0.8f, 0.8f);
            var jaw = Obj("Jaw", t);
            Obj("Tongue", jaw.transform);
            // This path must match the chain above, or Find returns null and the paws get no
            // parent.
            var spine = go.transform.Find("CG/Pelvis/Spine");
            var triggers = new[]
            {
                AttackTrigger(jaw, new Vector3(0, 0, 0.4f)),
                AttackTrigger(Obj("PawL", spine), new Vector3(-0.4f, 0.3f, 1.1f)),
                AttackTrigger(Obj("PawR", spine), new Vector3(0.4f, 0.3f, 1.1f)),
            };
            // The jaw is trigger 1 and the left and right paws are 2 and 3.
            p.State.player = p.Player;
            p.State.playerAttackTrigger1 = triggers[0];
            p.State.playerAttackTrigger2 = triggers[1];
            p.State.playerAttackTrigger3 = triggers[2];

            var destroyer = Obj("Destroyer", go.transform);
            destroyer.transform.localPosition = new Vector3(0, 0.5f, 0.9f);
            Trigger(destroyer, new Vector3(1, 1, 0.6f));
            // The trigger is 0.9 ahead of the player and pushes with a force of 400.
            destroyer.Add<Destroyer>().Set("explosionForce", 400f);
        }

        /// <summary>The second controller on its own object beside the player's start, driven by the same input.</summary>
        static void SecondCharacter()
        {
            // It stands 4 units to the player's left, so the two bodies do not start overlapping.
            var go = Obj("Character", new Vector3(-4, 0, 0));
            var body = go.Add<BoxCollider>();
            body.center = new Vector3(0, 0.5f, 0);
            go.Add<Rigidbody>().mass = 40;
            go.Add<Animator>();
            go.Add<CharacterStats>().Set("health", 20f).Set("maxHealth", 20f).Set("speed", 1f)
                .Set("rotationSpeed", 90f).Set("damage", 1f).Set("jumpForce", 200f);
            go.Add<ChracterAnimator>();
            go.Add<PlayerInput>();
            var feet = Obj("GroundCheck", go.transform).transform;
            feet.localPosition = new Vector3(0, 0.05f, 0);
            var damagerGo = Obj("Damager", go.transform);
            damagerGo.transform.localPosition = new Vector3(0, 0.5f, 1.2f);
            Trigger(damagerGo, new Vector3(1.2f, 1, 1.2f));
            damagerGo.Add<CharacterDamager>().Set("character", go.transform).Set("weaponMultiplierDamage", 1.5f);
            // Ground probes hit the ground layer only. The single probe sits 0.05 above the feet.
            go.Add<Character>().Set("groundMask", (LayerMask)(1 << GroundLayer)).Set("checkGroundPos", new[] { feet });
        }

        static BoxCollider Trigger(GameObject go, Vector3 size)
        {
            var c = go.Add<BoxCollider>();
            c.isTrigger = true;
            c.size = size;
            return c;
        }

        static AttackTrigger AttackTrigger(GameObject go, Vector3 localPosition)
        {
            go.transform.localPosition = localPosition;
            Trigger(go, new Vector3(1.2f, 1.2f, 1.2f));
            return go.Add<AttackTrigger>();
        }

        static void Sounds()
        {
            var go = Obj("SoundController");
            // Six sources on one object.
            var sources = new AudioSource[6];
            for (int i = 0; i < sources.Length; i++) sources[i] = go.Add<AudioSource>();
            go.Add<SoundController>().Set("sources", sources).Set("sounds", Assets.Sounds());
        }

        static void Hud(Parts p)
        {
            var canvas = p.Canvas = UI("Canvas", null).transform;
            var hud = p.Hud = UI("HUD", canvas).transform;
            var hudGo = hud.gameObject;

            var xp = Image(hud, "XpBar");
            var xpFill = Image(xp.transform, "Fill");
            // The fill's anchorMin is set to zero.
            xpFill.rectTransform.anchorMin = Vector2.zero;
            var health = Image(hud, "HealthBar");
            // Both bars are Filled images, so Show reports their fill amount.
            health.type = UnityEngine.UI.Image.Type.Filled;
            var energy = Image(hud, "EnergyBar");
            energy.type = UnityEngine.UI.Image.Type.Filled;
            var state = p.State;
            state.Set("hud", hudGo.Add<HUDController>()
                .Set("xpBottomImageRectTransform", xpFill.rectTransform)
                .Set("levelStateText", Text(hud, "LevelState"))
                .Set("levelTimerText", Text(hud, "LevelTimer"))
                .Set("foodText", Text(hud, "Food"))
                .Set("coinsText", Text(hud, "Coins"))
                .Set("healthImage", health).Set("energyImage", energy)
                .Set("player", p.Player));

            var combo = UI("Combo", hud, false).transform;
            // A combo ends if no hit comes within 2 seconds.
            hudGo.Add<GUIComboCounter>()
                .Set("totalScores", Text(hud, "Scores"))
                .Set("comboCooldown", 2f)
                .Set("comboHitGameobject", combo.gameObject)
                .Set("comboHitImage", Image(combo, "Hit"))
                .Set("comboText", Text(combo, "Count"))
                .Set("comboTextStatic", Text(combo, "Label", "combo x"));

            var food = hudGo.Add<FoodController>();
            food.pickUpFoodBtn = Button(hud, "PickUpFood", "Pick up", false);
            food.eatFoodBtn = Button(hud, "EatFood", "Eat", false);
            food.player = p.Player;
            food.playerUpgrades = p.Player.GetComponent<PlayerUpgrades>();
            state.foodController = food;

            // Joystick and the held sprint button.
            var area = UI("JoystickArea", canvas);
            area.transform.localPosition = new Vector3(200, 200, 0);
            var back = Image(area.transform, "Back");
            var knob = Image(area.transform, "Knob").gameObject.Add<Joystick>();
            var touch = area.Add<JoystickTouchArea>();
            touch.joystick = knob;
            touch.backJoystick = back.transform;
            var sprint = Image(hud, "Sprint");
            sprint.transform.localPosition = new Vector3(1700, 200, 0);
            var handler = sprint.gameObject.Add<ButtonHandler>();
            handler.Name = "Sprint";
            var trigger = sprint.gameObject.Add<EventTrigger>();
            // Down and up drive the same handler, so sprint stays on only while the button is
            // held.
            trigger.triggers.Add(Entry(EventTriggerType.PointerDown, handler, "SetDownState"));
            trigger.triggers.Add(Entry(EventTriggerType.PointerUp, handler, "SetUpState"));

            // Loading screen for leaving the scene.
            var loading = UI("Loading", canvas, false).transform;
            var fill = Image(loading, "Fill");
            fill.type = UnityEngine.UI.Image.Type.Filled;
            p.Loader = Obj("SceneLoader").Add<SceneLoader>()
                .Set("loading", loading.gameObject).Set("loadingProgress", fill).Set("image", Image(loading, "Background"));

            // Pause.
            var pauseScreen = UI("PauseScreen", canvas).transform;
            Obj("PauseState").Add<PauseState>()
                .Set("openPauseMenuButton", Button(hud, "Pause", "II"))
                .Set("gamePauseScreen", pauseScreen.gameObject)
                .Set("continueButton", Button(pauseScreen, "Continue", "Continue"))
                .Set("continueButton2", Button(pauseScreen, "Close", "X"))
                .Set("menuButton", Button(pauseScreen, "Menu", "Menu"))
                .Set("sceneLoader", p.Loader).Set("timeController", p.Time);

            // Game over.
            var over = UI("GameOverScreen", canvas).transform;
            Text(over, "Title", "Game over");
            Obj("GameOverState").Add<GameOverState>()
                .Set("game", state).Set("gameOverScreen", over.gameObject)
                .Set("menuButton", Button(over, "Menu", "Menu"))
                .Set("restartButton", Button(over, "Restart", "Restart"))
                .Set("sceneLoader", p.Loader).Set("gameTime", p.Time);

            // The quest win menu (filled by the quests), and the level-up window.
            p.WinMenu = UI("WinMenu", canvas, false);
            var levelUp = UI("LevelUp", canvas, false).transform;
            var close = Button(levelUp, "Close", "OK");
            Obj("LevelUpMenu").Add<LevelUpMenu>()
                .Set("winmenu", p.WinMenu).Set("gameTime", p.Time).Set("lvlUpMenu", levelUp.gameObject)
                .Set("close", close).Set("closeRectTr", close.transform)
                .Set("levelUpMessage", Text(levelUp, "Message")).Set("nextLevelTextValue", Text(levelUp, "NextLevel"))
                .Set("star1", Image(levelUp, "Star1")).Set("star2", Image(levelUp, "Star2")).Set("star3", Image(levelUp, "Star3"));
        }

        /// <summary>
        /// Turns a named method on target into a trigger entry for one pointer event.
        /// </summary>
        static EventTrigger.Entry Entry(EventTriggerType type, Object target, string method)
        {
            var e = new EventTrigger.Entry { eventID = type };
            Wire(e.callback, target, method);
            return e;
        }

        static void Prefabs(Parts p)
        {
            var list = p.Prefabs;

            var popup = Obj("Popup");
            popup.Add<Popup>().speed = 1;
            Obj("Text", popup.transform).Add<TextMesh>();
            list.Add(popup);

            var popupXp = Obj("PopupXp");
            var pxp = popupXp.Add<PopupXp>();
            pxp.speed = 1;
            pxp.xpColor = Color.cyan;
            Obj("Text", popupXp.transform).Add<TextMesh>();
            pxp.spriteRenderer = Obj("Icon", popupXp.transform).Add<SpriteRenderer>();
            list.Add(popupXp);

            // The arguments are speed, xp, damage, health, attack range and pursue range. For
            // example, Wolf moves at 3, gives 30 xp, deals 2, has 3 health, attacks within 2.5 and
            // pursues within 15.
            list.Add(Bot<AnimalBot>("Wolf", 3, 30, 2, 3, 2.5f, 15));
            list.Add(Bot<AnimalBotCoward>("Deer", 4, 20, 1, 2, 3, 15));
            list.Add(Bot<AnimalBotPeasful>("Boar", 3, 25, 2, 3, 2.5f, 15));
            list.Add(Item<CoinItem>("Coin"));
            list.Add(Item<HealthPackItem>("HealthPack"));
            var fx = Obj("SmashFx");
            fx.Add<ParticleSystem>();
            list.Add(fx);
        }

        /// <summary>A bot prefab of the given kind, with its health bar, eat trigger and attack timer.</summary>
        public static GameObject Bot<T>(string name, float speed, int xp, float damage, float health, float attackRange, float pursueRange)
            where T : AnimalBotBase
        {
            var go = Obj(name);
            go.layer = BotLayer;
            var body = go.Add<BoxCollider>();
            body.center = new Vector3(0, 0.5f, 0);
            body.size = new Vector3(1, 1, 1.5f);
            go.Add<Animator>();
            go.Add<NavMeshAgent>();
            go.Add<Timer>();
            var bot = go.Add<T>()
                .Set("groundMask", (LayerMask)(1 << GroundLayer)).Set("speed", speed)
                .Set("soundOnGetHit", new[] { "botHit1", "botHit2" }).Set("soundOnDie", new[] { "botDie1", "botDie2" })
                .Set("xp", xp).Set("damage", damage).Set("health", health)
                .Set("attackRangeDist", attackRange).Set("pursueRangeDist", pursueRange);
            // 1 << 4 = 16, the water layer's mask.
            bot.waterMask = 1 << WaterLayer;

            var bar = Obj("HealthBar", go.transform);
            bar.transform.localPosition = new Vector3(0, 1.6f, 0);
            var pivot = Obj("Pivot", bar.transform);
            pivot.Add<MeshRenderer>();
            bar.Add<HealthBar>().Set("pivotTransform", pivot.transform);

            var eat = Obj("Eatable", go.transform);
            Trigger(eat, new Vector3(4, 2, 4));
            var eatable = eat.Add<EatableBot>();
            // Each of the three checks sets its field when the bot is of that type.
            if (bot is AnimalBot a) eatable.anBot = a;
            if (bot is AnimalBotCoward c) eatable.cowBot = c;
            if (bot is AnimalBotPeasful pe) eatable.peBot = pe;
            return go;
        }

        static GameObject Item<T>(string name) where T : InterractibleItem
        {
            var go = Obj(name);
            go.layer = ItemLayer;
            var c = Trigger(go, new Vector3(1, 1, 1));
            c.center = new Vector3(0, 0.5f, 0);
            go.Add<T>();
            return go;
        }

        /// <summary>A bot spawner's settings: one bot every 3 s up to max, between the radii, on the ground, back to the pool beyond 80.</summary>
        public static T Spawner<T>(T spawner, Parts p, int max, float minRadius, float maxRadius) where T : Spawner
        {
            spawner.maxObjectCount = max;
            spawner.spawnTime = 3;
            spawner.spawnMinRadius = minRadius;
            spawner.spawnMaxRadius = maxRadius;
            spawner.spawnDestroyRadius = 80;
            spawner.popup = p.Popups;
            spawner.raycastMask = 1 << GroundLayer;
            spawner.allowToSpawnMask = 1 << GroundLayer;
            return spawner;
        }

        static void Spawners(Parts p)
        {
            // botNames must equal the bot prefab names added in Prefabs.
            Spawner(Obj("BotController").Add<BotController>().Set("botNames", new[] { "Wolf", "Deer", "Boar" }), p, 4, 15, 40);

            var items = Obj("ItemController").Add<ItemController>();
            // These must equal the item prefab names. At most 6 items are kept between radii 5 and
            // 25, and each returns to the pool beyond 50.
            items.bots = new[] { "Coin", "HealthPack" };
            items.Set("maxCount", 6).Set("mask", (LayerMask)(1 << GroundLayer));
            items.spawnTime = 2;
            items.spawnMinRadius = 5;
            items.spawnMaxRadius = 25;
            items.spawnDestroyRadius = 50;
            // The item spawner follows the player's Character.
            items.player = p.Player.GetComponent<Character>();
            items.popup = p.Popups;
        }

        static void Props()
        {
            var crate = Obj("Crate", new Vector3(6, 0, 6));
            // Both props carry the tag, but only the crate has a Destructible. Its fxName must
            // match the "SmashFx" prefab.
            crate.tag = "Destructible";
            crate.Add<BoxCollider>().center = new Vector3(0, 0.5f, 0);
            crate.Add<Destructible>().Set("fxName", "SmashFx");
            var fence = Obj("Fence", new Vector3(-6, 0, 6));
            fence.tag = "Destructible";
            fence.Add<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        }
    }
}
