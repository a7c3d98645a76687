using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The start program on a fresh save folder, driven by its own commands; output is collected.</summary>
    public sealed class Session
    {
        public readonly string Dir;
        public readonly List<string> Lines = new List<string>();
        public Host Host { get; private set; }

        public Session()
        {
            Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Dir);
            Restart();
        }

        /// <summary>A start, then the play button: the game scene is up and has run its first frames.</summary>
        public static Session InGame(bool firstLaunch = false) => new Session().Play(firstLaunch);

        /// <summary>The play button, on a save past the first launch and the tutorial unless the test plays them.</summary>
        public Session Play(bool firstLaunch = false)
        {
            var data = VallaTra.Utils.Singleton<VallaTra.Data.GameData>.Instance.customiztionData;
            data.firstLaunch = firstLaunch;
            data.showTutorial = firstLaunch;
            Run("click Canvas/MainMenu/Play", "wait 0.5");
            return this;
        }

        /// <summary>Stops the spawners' random bots and items (and takes away those out already, outside the pool, so a
        /// test's own bots come new from their prefabs) so a test sets its own.</summary>
        public static void QuietSpawners()
        {
            UnityEngine.Object.FindObjectOfType<VallaTra.Game.BotController>().maxObjectCount = 0;
            foreach (var bot in UnityEngine.Object.FindObjectsOfType<VallaTra.Game.AnimalBotBase>())
                UnityEngine.Object.Destroy(bot.gameObject);
            UnityEngine.Object.FindObjectOfType<VallaTra.Game.ItemController>().Set("maxCount", 0);
        }

        /// <summary>A new start of the program on the same save folder.</summary>
        public void Restart()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Dir);
            Host = new Host(Lines.Add);
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            int from = Lines.Count;
            foreach (var c in commands) Host.Run(c);
            return string.Join("\n", Lines.Skip(from));
        }

        public string Output => string.Join("\n", Lines);

        /// <summary>The text shown by the Text at the path.</summary>
        public string TextAt(string path) => Host.Resolve(path).GetComponent<UnityEngine.UI.Text>().text;

        public bool Active(string path)
        {
            var go = Host.Resolve(path);
            return go != null && go.activeInHierarchy;
        }
    }
}
