// The game's data assets, made in code as the editor would have saved them: GameData's five data
// objects (upgrades, customization, money, levels, skills) and the sound clips.
using System.Collections.Generic;
using UnityEngine;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Menu.Customization;
using VallaTra.Menu.Upgrades;
using VallaTra.Skills;
using VallaTra.Utils;

namespace Example
{
    /// <summary>
    /// Each method makes a new object on every call, so two calls give two separate assets.
    /// </summary>
    public static class Assets
    {
        /// <summary>Every clip name the game's code and the scenes' objects play.</summary>
        public static readonly string[] SoundNames =
        {
            "chpok", "coin", "countdown", "eat", "win", "Attack_snd", "getHit", "jump2", "get_hit", "jump", "robotAttack",
            "hit1", "hit2", "hit3", "hit4", "cougarAttack1", "cougarAttack2", "cougarAttack3",
            "botHit1", "botHit2", "botDie1", "botDie2", "collect", "spawnItem"
        };

        public static UpgradeData Upgrades()
        {
            var data = ScriptableObject.CreateInstance<UpgradeData>();
            data.name = "Upgrade Data";
            // The order of this list is the order of the upgrades. Each upgrade starts at its own
            // price and is capped at level 5.
            var list = new List<UpgradeData.UpgradeInfo>
            {
                Upgrade("lifeUpgradeName", "lifeUpgradeDescr", 100, 5),
                Upgrade("powerUpgrName", "powerUpgrDescr", 120, 5),
                Upgrade("runnerUpgrName", "runnerUpgrDescr", 80, 5),
                Upgrade("hunterUpgrName", "hunterUpgrDescr", 150, 5),
                Upgrade("economyUpgrName", "economyUpgrDescr", 200, 5),
            };
            return data.Set("elements", list.ToArray());
        }

        static UpgradeData.UpgradeInfo Upgrade(string name, string description, int startPrice, int maxLevel)
        {
            // The sprite is looked up by the name key, so an upgrade's sprite name must match its
            // name.
            return new UpgradeData.UpgradeInfo()
                .Set("name", name).Set("description", description)
                .Set("startPrice", startPrice).Set("maxUpgradeLevel", maxLevel)
                .Set("elementSprite", Build.Sprite(name));
        }

        public static CustomizationData Customization()
        {
            var data = ScriptableObject.CreateInstance<CustomizationData>();
            data.name = "Customization Data";
            // Skin i costs skinPrices[i] and uses the texture and sprite "skin"+i. So skin0 is
            // free, and adding a price adds a skin.
            int[] skinPrices = { 0, 100, 250, 500 };
            data.skins = new Skin[skinPrices.Length];
            for (int i = 0; i < skinPrices.Length; i++)
                data.skins[i] = new Skin { price = skinPrices[i], playerSkin = Build.Texture("skin" + i), skinSprite = Build.Sprite("skin" + i) };
            // "noHat" has no object or material. Each other hat gets a prefab from Hat and a
            // material of its own name.
            data.hats = new[]
            {
                new Dress { price = 0, dressName = "noHat" },
                new Dress { price = 150, dressName = "cap", obj = Hat("Cap"), material = new Material((Shader)null) { name = "cap" } },
                new Dress { price = 300, dressName = "crown", obj = Hat("Crown"), material = new Material((Shader)null) { name = "crown" } },
            };
            return data;
        }

        static GameObject Hat(string name)
        {
            var go = Build.Obj(name);
            // The mesh sits on a "Mesh" child, and its material takes the hat's name.
            Build.Obj("Mesh", go.transform).Add<MeshRenderer>().sharedMaterial = new Material((Shader)null) { name = name };
            return EngineHost.MakeAsset(go);
        }

        public static MoneyData Money()
        {
            var data = ScriptableObject.CreateInstance<MoneyData>();
            data.name = "Money Data";
            return data;
        }

        /// <summary>The quests' levels with their prefabs.</summary>
        public static LevelData Levels()
        {
            var data = ScriptableObject.CreateInstance<LevelData>();
            data.name = "Level Data";
            data.levels = QuestParts.Levels();
            return data;
        }

        public static SkillData Skills()
        {
            var data = ScriptableObject.CreateInstance<SkillData>();
            data.name = "Skill Data";
            // Starts with no characters.
            data.characters = new ObservableList<SkillData.CharacterSkills>();
            return data;
        }

        public static AudioClip[] Sounds()
        {
            // The clips follow SoundNames in order, so clip i is named SoundNames[i].
            var clips = new AudioClip[SoundNames.Length];
            for (int i = 0; i < clips.Length; i++) clips[i] = Build.Clip(SoundNames[i]);
            return clips;
        }
    }
}
