// Quests: the levels of GameData's LevelData (one or more of each type) with their prefabs, made as the
// editor saved them, and the game scene's quest parts: controller, givers, GUI windows, win menu, arrow.
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Vallatra.Ad;
using VallaTra.Data.Levels;
using VallaTra.Game;
using static Example.Build;

namespace Example
{
    public static class QuestParts
    {
        /// <summary>
        /// Ground is a layer mask with only the ground layer's bit set. It is used as the seed
        /// planter's mask.
        /// </summary>
        static readonly int Ground = 1 << GameScene.GroundLayer;

        /// <summary>
        /// Eleven levels, each built with its prefab by the helpers below. The counts match those
        /// prefabs: three kills for the three foxes, three mushrooms, and two nests. The wolves
        /// quest requires the special name "Wolf"; its prefab holds two bots named "Wolf" and one
        /// "Hare".
        /// </summary>
        public static Level[] Levels()
        {
            return new Level[]
            {
                Level<LevelKill>("questKillDescr", 40, 30, Hunt())
                    .Set("needKills", 3).Set("needToKillSpecialName", false).Set("specialNameLocalizationName", "questKillTarget"),
                Level<LevelKill>("questWolvesDescr", 50, 40, Wolves())
                    .Set("needKills", 2).Set("needToKillSpecialName", true).Set("specialName", "Wolf").Set("specialNameLocalizationName", "questWolvesTarget"),
                Level<LevelCollectCoins>("questCoinsDescr", 30, 20, Companion()).Set("needCoins", 5),
                Level<LevelCollectItems>("questItemsDescr", 40, 30, Mushrooms())
                    .Set("itemName", "mushroom").Set("needItems", 3).Set("itemLocalizationName", "questItemsName"),
                Level<LevelCollectItems>("questNestsDescr", 40, 30, Nests())
                    .Set("itemName", "nest").Set("needItems", 2).Set("itemLocalizationName", "questNestsName"),
                Level<LevelCollectItems>("questSeedsDescr", 30, 20, Seeds())
                    .Set("itemName", "seed").Set("needItems", 2).Set("itemLocalizationName", "questSeedsName"),
                Level<LevelScores>("questScoresDescr", 30, 20, Cart()).Set("needScores", 30),
                Level<LevelScoresTime>("questScoresTimeDescr", 50, 40, Balloon()).Set("time", 60f).Set("needScores", 30),
                Level<LevelRace>("questRaceDescr", 60, 50, Race())
                    .Set("shortDescriptionLocalizationKey", "questRaceShort").Set("loseMessage", "questRaceLose"),
                Level<LevelReachPoint>("questReachPointDescr", 30, 20, Point()).Set("shortDescriptionLocalizationKey", "questReachPointShort"),
                Level<LevelTutorial>("questTutorialDescr", 10, 10, Finish()),
            };
        }

        /// <summary>
        /// The description key doubles as the asset name. Every level points at the "game" scene
        /// and gets a one-element prefab array, turned into an asset from the built object. For
        /// example, the first level gets reward 40 and xpReward 30.
        /// </summary>
        static T Level<T>(string description, int reward, int xp, GameObject prefab) where T : Level
        {
            var level = ScriptableObject.CreateInstance<T>();
            level.name = description;
            level.sceneName = "game";
            level.description = description;
            level.reward = reward;
            level.xpReward = xp;
            level.levelPrefabs = new[] { EngineHost.MakeAsset(prefab) };
            return level;
        }

        /// <summary>
        /// The collider is a trigger cube with edge length size, so the default is 2×2×2. The
        /// position is local to the parent.
        /// </summary>
        static GameObject Trigger(string name, Transform parent, Vector3 position, float size = 2)
        {
            var go = Obj(name, parent);
            go.transform.localPosition = position;
            var c = go.Add<BoxCollider>();
            c.isTrigger = true;
            c.size = Vector3.one * size;
            return go;
        }

        /// <summary>A quest bot: standing still beyond 30 units, vanishing a frame after death.</summary>
        static GameObject QuestBot<T>(string name, Transform parent, Vector3 position, float health) where T : AnimalBotBase
        {
            var go = GameScene.Bot<T>(name, 3, 20, 1, health, 2.5f, 12);
            // SetParent with false keeps the bot's local values, so the localPosition set next is
            // measured from the quest root.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            go.Add<QuestSpawnerSearcher>();
            return go;
        }

        static GameObject Hunt()
        {
            var root = Obj("QuestHunt");
            // Three foxes with health 2 are placed at x 30, 34 and 38, all at z 30.
            for (int i = 0; i < 3; i++) QuestBot<AnimalBotQuest>("Fox", root.transform, new Vector3(30 + 4 * i, 0, 30), 2);
            root.Add<WalkModifier>();
            return root;
        }

        static GameObject Wolves()
        {
            var root = Obj("QuestWolves");
            // The two "Wolf" bots use different bot types, while the "Hare" shares the plain quest
            // type used by the foxes.
            QuestBot<AnimalBotPeasfulQuest>("Wolf", root.transform, new Vector3(-30, 0, 30), 2);
            QuestBot<AnimalBotCowardQuest>("Wolf", root.transform, new Vector3(-34, 0, 30), 2);
            QuestBot<AnimalBotQuest>("Hare", root.transform, new Vector3(-38, 0, 30), 2);
            return root;
        }

        static GameObject Companion()
        {
            var root = Obj("QuestCompanion");
            var dog = Obj("Companion", root.transform);
            dog.transform.localPosition = new Vector3(3, 0, -3);
            // The collider center is raised half a unit. The NavMeshAgent stops 2.5 units from its
            // destination.
            dog.Add<BoxCollider>().center = new Vector3(0, 0.5f, 0);
            dog.Add<Animal>();
            dog.Add<NavMeshAgent>().stoppingDistance = 2.5f;
            dog.Add<AnimalAIControl>();
            dog.Add<QuestBotFollower>();
            // An energy berry trigger sits beside the companion at (10, 0.5, 10).
            Trigger("EnergyBerry", root.transform, new Vector3(10, 0.5f, 10)).Add<RestoreEnergy>();
            return root;
        }

        static GameObject Mushrooms()
        {
            var root = Obj("QuestMushrooms");
            for (int i = 0; i < 3; i++)
            {
                // Mushrooms line up at z −20, −26 and −32, 6 units apart at x 20, and each is a
                // 2-unit trigger.
                var m = Trigger("Mushroom", root.transform, new Vector3(20, 0.5f, -20 - 6 * i));
                m.Add<QuestCollectItem>().Set("itemName", "mushroom").Set("soundOnCollect", "collect").Set("popupColor", Color.green);
                m.Add<DefaultArrowTarget>();
            }
            // The disable list holds the names "Crate" and "Fence".
            root.Add<QuestEnableDisableObj>().Set("disableForMission", new[] { "Crate", "Fence" });
            root.Add<SwimModifier>();
            return root;
        }

        static GameObject Nests()
        {
            var root = Obj("QuestNests");
            var destroyer = Trigger("QuestDestroyer", root.transform, Vector3.zero, 1.5f);
            // Assigning a tag that is not defined in the project's tag list throws a
            // UnityException.
            destroyer.tag = "Destroyer";
            destroyer.Add<QuestDestroyer>();
            for (int i = 0; i < 2; i++)
            {
                // Two 1-unit nest triggers are placed at z −20 and −26, on the opposite side (x
                // −20) from the mushrooms.
                var n = Trigger("Nest", root.transform, new Vector3(-20, 0.5f, -20 - 6 * i), 1);
                n.Add<QuestDestroyItem>().Set("itemName", "nest").Set("soundOnCollect", "collect").Set("popupColor", Color.yellow);
                n.Add<ActiveArrowTarget>();
            }
            return root;
        }

        static GameObject Seeds()
        {
            var root = Obj("QuestSeeds");
            var canvas = UI("SeedCanvas", root.transform).transform;
            var button = Button(canvas, "Plant");
            // The planter lives on the quest's own canvas. It gets the Plant button, its text, the
            // ground mask and the sprout prefab set below.
            var planter = canvas.gameObject.Add<QuestCanvasInstantiate>();
            planter.soundOnInstantiate = "spawnItem";
            planter.mask = Ground;
            planter.itemName = "seed";
            planter.localizationText = "questPlaceItem";
            planter.button = button;
            planter.buttonText = Text(button.transform, "Text");
            // The sprout is built, given a TimeDestroyer with destroyTime 5, and then turned into
            // the asset the planter is given.
            var sprout = Obj("Sprout");
            sprout.Add<VallaTra.Utils.TimeDestroyer>().Set("destroyTime", 5f);
            planter.instantiateObj = EngineHost.MakeAsset(sprout);
            // The 6-unit field trigger is given the planter as its canvas.
            var field = Trigger("Field", root.transform, new Vector3(0, 0.5f, -15), 6);
            field.Add<QuestOnTriggerActivateObject>().Set("canvas", planter);
            field.Add<ActiveArrowTarget>();
            return root;
        }

        static GameObject Cart()
        {
            var root = Obj("QuestCart");
            var cart = Obj("Cart", root.transform);
            var rb = cart.Add<Rigidbody>();
            // The cart's Rigidbody is kinematic, so physics forces do not move it.
            rb.isKinematic = true;
            // Add returns the new component, so the FixedJoint is created on the cart and passed
            // to QuestCart in the same expression.
            cart.Add<QuestCart>().Set("joint", cart.Add<FixedJoint>());
            return root;
        }

        static GameObject Balloon()
        {
            var root = Obj("QuestBalloon");
            var balloon = Obj("Balloon", root.transform);
            var rb = balloon.Add<Rigidbody>();
            rb.isKinematic = true;
            var line = balloon.Add<LineRenderer>();
            // The line renderer is set to exactly two points.
            line.positionCount = 2;
            // The balloon gets a SpringJoint instead of the cart's FixedJoint. Its lineStart is
            // the "String" child.
            balloon.Add<QuestBaloon>().Set("joint", balloon.Add<SpringJoint>()).Set("line", line)
                .Set("lineStart", Obj("String", balloon.transform).transform);
            return root;
        }

        static GameObject Race()
        {
            var root = Obj("QuestRace");
            var race = root.Add<RaceQuest>();
            race.countdownText = Text(UI("RaceCanvas", root.transform).transform, "Countdown");
            race.playerStartPos = Obj("Start", new Vector3(50, 0, 0), root.transform).transform;
            // Three race-point triggers are placed at z 15, 30 and 45 along x 50, each 3 units
            // wide. The player starts at (50, 0, 0) and the rival's lane is 3 units to the side.
            race.points = new RacePoint[3];
            for (int i = 0; i < 3; i++)
                race.points[i] = Trigger("RacePoint", root.transform, new Vector3(50, 0.5f, 15 + 15 * i), 3).Add<RacePoint>();
            race.contestantPos = new[] { Obj("Lane", new Vector3(53, 0, 0), root.transform).transform };
            var rival = Obj("Rival", root.transform);
            rival.Add<Animal>();
            var agent = rival.Add<NavMeshAgent>();
            // The rival's NavMeshAgent speed is 2. The same agent and its AnimalAIControl are
            // handed to RaceContestant.
            agent.speed = 2;
            var rc = rival.Add<RaceContestant>();
            rc.agent = agent;
            rc.animalControl = rival.Add<AnimalAIControl>();
            race.contestants = new[] { rc };
            return root;
        }

        static GameObject Point()
        {
            var root = Obj("QuestPoint");
            // The reach-point target is a 3-unit trigger placed at (−40, 0.5, −40).
            var point = Trigger("Place", root.transform, new Vector3(-40, 0.5f, -40), 3);
            point.Add<QuestPointReached>();
            point.Add<ActiveArrowTarget>();
            return root;
        }

        static GameObject Finish()
        {
            var root = Obj("QuestTour");
            // The tour's end is a 3-unit trigger 20 units ahead of the root.
            var end = Trigger("TourEnd", root.transform, new Vector3(0, 0.5f, 20), 3);
            end.Add<QuestFinish>();
            end.Add<DefaultArrowTarget>();
            return root;
        }

        // ---- the game scene's quest parts ---------------------------------------------------------

        public static void Create(GameScene.Parts p)
        {
            // The quest controller is made first and stored on the scene state. Its GUI and arrow
            // are attached at the end, after they exist.
            var canvas = p.Canvas;
            var controllerGo = Obj("QuestController");
            var controller = controllerGo.Add<QuestController>();
            p.State.questController = controller;

            var arrowHolder = Obj("QuestArrow", p.Player.transform);
            // The arrow holder is a child of the player, 2 units above it, so it moves with the
            // player.
            arrowHolder.transform.localPosition = new Vector3(0, 2, 0);
            var arrow = Obj("Arrow", arrowHolder.transform, false);
            // The component sits on the holder and turns the inner "Arrow" child through
            // arrowTransform.
            var questArrow = arrowHolder.Add<QuestArrow>().Set("arrowTransform", arrow.transform);

            // The win menu starts hidden, so its controller sits on an active holder, where its Start runs.
            var win = p.WinMenu.transform;
            var resume = Button(win, "Resume", "Continue");
            // The three star images, the money and XP texts, and both buttons all live in the win
            // menu. resumeButtonRectTr is the resume button's own transform.
            var finish = Obj("GameStateFinish").Add<GameStateFinish>()
                .Set("winMenu", p.WinMenu).Set("time", p.Time)
                .Set("moneyText", Text(win, "Money")).Set("xpText", Text(win, "Xp"))
                .Set("resumeButton", resume).Set("doubleRewardButton", Button(win, "DoubleReward", "x2").gameObject.Add<RewardVideoButton>())
                .Set("resumeButtonRectTr", resume.transform)
                .Set("star1", Image(win, "Star1")).Set("star2", Image(win, "Star2")).Set("star3", Image(win, "Star3"));

            var lose = UI("QuestLose", canvas, false).transform;
            // The lose controller is a separate scene object and holds the lose window through
            // loseGUIwindow.
            var loseGui = Obj("QuestLoseGUIController").Add<QuestLoseGUIController>();
            loseGui.gameTime = p.Time;
            loseGui.loseGUIwindow = lose.gameObject;
            loseGui.loseText = Text(lose, "Text");
            loseGui.continueButton = Button(lose, "Continue", "OK");

            var proposal = UI("QuestProposal", canvas, false).transform;
            // The quest GUI links the proposal window, the lose controller and the win-menu finish
            // state. It is passed to the controller once both of those exist.
            var gui = Obj("QuestGUIController").Add<QuestGUIController>()
                .Set("missionText", Text(p.Hud, "Mission")).Set("timeController", p.Time)
                .Set("questProposalWindow", proposal.gameObject).Set("questText", Text(proposal, "Text"))
                .Set("acceptButton", Button(proposal, "Accept", "Accept")).Set("cancelButton", Button(proposal, "Cancel", "Cancel"))
                .Set("giverAvatar", UI("Avatar", proposal).Add<RawImage>())
                .Set("loseGUIController", loseGui).Set("winMenu", finish);
            controller.Set("questGUI", gui).Set("questArrow", questArrow);

            // Two givers share one name and are placed 30 units apart on x, at z 15.
            Giver("QuestGiver", new Vector3(15, 0, 15));
            Giver("QuestGiver", new Vector3(-15, 0, 15));
        }

        static void Giver(string name, Vector3 at)
        {
            var go = Obj(name, at);
            go.Add<MeshRenderer>();
            var trigger = go.Add<BoxCollider>();
            trigger.isTrigger = true;
            // The trigger is 4 units wide and deep and 2 tall. The giver gets this collider as
            // questGiverTrigger.
            trigger.size = new Vector3(4, 2, 4);
            // Each giver has its own child camera, disabled so it never draws to the screen by
            // itself.
            var camera = Obj("GiverCamera", go.transform).Add<Camera>();
            camera.enabled = false;
            go.Add<QuestGiver>()
                .Set("giverCamera", camera).Set("questGiverTrigger", trigger)
                .Set("billBoard", Obj("BillBoard", go.transform))
                .Set("glowFxParticles", Obj("Glow1", go.transform).Add<ParticleSystem>())
                .Set("glowFxParticles2", Obj("Glow2", go.transform).Add<ParticleSystem>())
                .Set("giverGuyTransform", Obj("Guy", go.transform).transform);
        }
    }
}
