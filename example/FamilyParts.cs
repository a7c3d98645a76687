// The game scene's family parts: the wild consort's spawner and the "Consort" and "Baby" prefabs, the
// make-family button, the family spawner, the family panel with its row prefab, and the relatives'
// skin menu with its tile prefab.
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using VallaTra.Family;
using VallaTra.Game;
using VallaTra.Menu.Customization;
using VallaTra.Skills;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// Builds onto the shared parts. It needs p.Canvas, p.Hud, p.Time and p.Popups, so it runs
    /// after the HUD and popups exist.
    /// </summary>
    public static class FamilyParts
    {
        public static void Create(GameScene.Parts p)
        {
            // These go into p.Prefabs. GameScene.Create turns them into assets and gives the list
            // to the pool only after every part has added its own.
            p.Prefabs.Add(Relative("Consort", true));
            p.Prefabs.Add(Relative("Baby", false));

            // consortName must equal the "Consort" prefab name added above. Max count is 0 and the
            // spawn radii are 10 to 25.
            GameScene.Spawner(Obj("LevelDependentSpawner").Add<LevelDependentSpawner>().Set("consortName", "Consort"), p, 0, 10, 25);

            var messageBox = UI("FamilyMessage", p.Canvas, false).transform;
            // The fade-out shows and hides the whole message box, not only its text.
            var message = Obj("FamilyMessageText", p.Canvas).Add<GUITextFadeOut>()
                .Set("objectToFade", messageBox.gameObject).Set("textUI", Text(messageBox, "Text"));

            var controller = Obj("FamilyController").Add<FamilyController>();
            controller.familySpawner = Obj("FamilySpawner").Add<FamilySpawner>();
            controller.message = message;
            // The make-family button starts out hidden on the HUD.
            controller.makeFamily = Button(p.Hud, "MakeFamily", "Make a family", false);

            // The family panel and the relatives' skin menu.
            var panel = UI("FamilyPanel", p.Canvas, false).transform;
            var window = UI("Window", panel).transform;
            var container = UI("Container", window).transform;
            var skinPanel = UI("FamilySkinPanel", p.Canvas, false).transform;
            var skinContainer = UI("Container", skinPanel).transform;
            // The skin menu sits on its own panel. Its close button is that panel's "Close", not
            // the family window's.
            var skinMenu = skinPanel.gameObject.Add<FamilyChangeSkinMenu>();
            skinMenu.familyGameobject = skinPanel.gameObject;
            skinMenu.container = skinContainer;
            skinMenu.familySkinElementPrefab = SkinTile();

            // The family panel and the skin panel are separate roots under the canvas. The
            // controller gets both so it can switch between them.
            Obj("FamilyInfoController").Add<FamilyInfoController>()
                .Set("rectFamily", (RectTransform)window).Set("textMessage", message).Set("familyController", controller)
                .Set("familyElementPrefab", Row()).Set("familyGameobject", panel.gameObject).Set("container", container)
                .Set("openButton", Button(p.Hud, "Family", "Family")).Set("closeButton", Button(window, "Close", "X"))
                .Set("time", p.Time).Set("changeSkinMenu", skinMenu)
                .Set("closeChangeSkinMenu", Button(skinPanel, "Close", "X")).Set("familyChangeSkinObj", skinPanel.gameObject);
        }

        /// <summary>A relative: it follows the player through its AI control; the wild consort also has its glow and meeting trigger.</summary>
        static GameObject Relative(string name, bool consort)
        {
            var go = Obj(name);
            // Relatives share the bots' layer, so masks built from BotLayer include them.
            go.layer = GameScene.BotLayer;
            go.Add<Bot>();
            var body = go.Add<BoxCollider>();
            body.center = new Vector3(0, 0.5f, 0);
            body.size = new Vector3(1, 1, 1.5f);
            go.Add<Animator>();
            go.Add<Animal>().life = 30;
            // The AI stops 2.5 units short of its target instead of walking into it.
            go.Add<NavMeshAgent>().stoppingDistance = 2.5f;
            go.Add<AnimalAIControl>();
            var mesh = Obj("Mesh", go.transform).Add<SkinnedMeshRenderer>();
            mesh.sharedMaterial = new Material((Shader)null) { name = name };
            go.Add<CustomizationMate>().charRenderer = mesh;
            go.Add<SkillUpgrade>();
            // Only the wild consort gets the 4 by 2 by 4 meeting trigger and the glow, and the
            // glow starts inactive.
            if (consort)
            {
                var trigger = Obj("Meeting", go.transform).Add<BoxCollider>();
                trigger.isTrigger = true;
                trigger.size = new Vector3(4, 2, 4);
                var fx = Obj("Glow", go.transform, false);
                fx.Add<ParticleSystem>();
                go.Add<Consort>().fx = fx;
            }
            return go;
        }

        static GameObject Row()
        {
            // Made with no parent and then turned into an asset, so it is a prefab for rows and
            // not an object in the scene.
            var row = UI("FamilyElement", null);
            var e = row.Add<FamilyElement>();
            var input = UI("NameInput", row.transform).Add<InputField>();
            input.textComponent = Text(input.transform, "Text");
            e.nameInput = input;
            e.avatar = UI("Avatar", row.transform).Add<RawImage>();
            e.maleGameObject = Image(row.transform, "Male").gameObject;
            e.femaleGameObject = Image(row.transform, "Female").gameObject;
            e.nameText = Text(row.transform, "Name");
            e.availableSkillPtsText = Text(row.transform, "SkillPoints");
            e.attackSkillPtsText = Text(row.transform, "Attack");
            e.energySkillPtsText = Text(row.transform, "Energy");
            e.lifeSkillPtsText = Text(row.transform, "Life");
            e.currentLevelText = Text(row.transform, "Level");
            e.xpToGetNextLvlText = Text(row.transform, "Xp");
            e.makeBabyBtn = Button(row.transform, "MakeBaby", "Baby");
            e.feedBtn = Button(row.transform, "Feed", "Feed");
            e.addAttackSkillBtn = Button(row.transform, "AddAttack", "+");
            e.addEnergySkillBtn = Button(row.transform, "AddEnergy", "+");
            e.addLifeSkillBtn = Button(row.transform, "AddLife", "+");
            e.changeSkinBtn = Button(row.transform, "ChangeSkin", "Skin");
            e.cosortAvatar = Texture("consortAvatar");
            e.babyAvatar = Texture("babyAvatar");
            return EngineHost.MakeAsset(row);
        }

        static GameObject SkinTile()
        {
            // Made with no parent, like the row, and turned into an asset to serve as the tile
            // prefab.
            var tile = UI("FamilySkin", null);
            var s = tile.Add<FamilySkin>();
            s.tick = Image(tile.transform, "Tick");
            s.avatar = Image(tile.transform, "Avatar");
            s.currentSkinBtn = Button(tile.transform, "Choose");
            s.buySkinBtn = Button(tile.transform, "Buy", "Buy");
            s.priceText = Text(tile.transform, "Price");
            return EngineHost.MakeAsset(tile);
        }
    }
}
