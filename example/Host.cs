// The start program's host: it does the engine host's part (scenes, frames, input) and runs the
// user's commands (see README): wait, click, type, down, up, drag, press, axis, move, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace Example
{
    public class Host
    {
        /// <summary>
        /// 30 frames per second. For example, "wait 1" runs round(1 / 0.0333) = 30 frames, and
        /// "wait 0.5" runs 15.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        readonly Action<string> output;
        public bool Quit { get; private set; }

        /// <summary>Registers the scenes and starts in the menu scene, then runs the first frame.</summary>
        public Host(Action<string> output)
        {
            this.output = output;
            Debug.Output = output;
            EngineHost.Reset();
            // The input manager's state carries over between hosts, so each host starts with no
            // axis held and sprint released.
            foreach (var axis in new[] { "Horizontal", "Vertical" }) CrossPlatformInputManager.SetAxis(axis, 0);
            CrossPlatformInputManager.SetButtonUp("Sprint");
            EngineHost.SceneBuilders["menu"] = MenuScene.Create;
            EngineHost.SceneBuilders["game"] = GameScene.Create;
            EngineHost.Start("menu");
            // One frame lets the menu scene's objects start before the first command.
            Frames(1);
        }

        public void Frames(int n)
        {
            // Stops early once quit has been run.
            for (int i = 0; i < n && !Quit; i++) EngineHost.Step(FrameTime);
        }

        /// <summary>Runs one command line; false once the program should end.</summary>
        public bool Run(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped and not echoed.
            if (line.Length == 0 || line.StartsWith("#")) return !Quit;
            output("> " + line);
            // Splits only at the first space, so the rest can hold spaces, for example the text
            // given to "type".
            var parts = line.Split(' ', 2);
            string cmd = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (cmd)
                {
                    case "wait": Frames((int)Math.Round(F(rest) / FrameTime)); break;
                    case "click": Click(rest); break;
                    case "type": Type(rest); break;
                    case "down": WithObject(rest, go => EngineHost.PointerDown(go, go.transform.position)); break;
                    case "up": WithObject(rest, EngineHost.PointerUp); break;
                    case "drag": Drag(rest); break;
                    // Down and up are set within one command, with no frame between them.
                    case "press":
                        CrossPlatformInputManager.SetButtonDown(rest);
                        CrossPlatformInputManager.SetButtonUp(rest);
                        break;
                    case "axis":
                        var a = rest.Split(' ');
                        CrossPlatformInputManager.SetAxis(a[0], F(a[1]));
                        break;
                    case "move": Move(rest); break;
                    case "show": Show(rest); break;
                    case "quit":
                        Application.Quit();
                        Quit = true;
                        break;
                    default: output("unknown command: " + cmd); break;
                }
            }
            catch (FormatException) { output("bad arguments: " + line); }
            catch (IndexOutOfRangeException) { output("bad arguments: " + line); }
            return !Quit;
        }

        static float F(string s) => float.Parse(s, Inv);

        void WithObject(string path, Action<GameObject> act)
        {
            var go = Resolve(path);
            if (go == null) { output("no object " + path); return; }
            act(go);
        }

        void Click(string path)
        {
            var go = Resolve(path);
            var button = go != null ? go.GetComponent<Button>() : null;
            // The checks run in this order: button, then active in the hierarchy, then
            // interactable and enabled. A click only happens when all three pass.
            if (button == null) output("refused: no button " + path);
            else if (!go.activeInHierarchy) output("refused: " + path + " is not active");
            else if (!button.interactable || !button.enabled) output("refused: " + path + " is not interactable");
            else EngineHost.Click(go);
        }

        void Type(string rest)
        {
            var p = rest.Split(' ', 2);
            var go = Resolve(p[0]);
            var field = go != null ? go.GetComponent<InputField>() : null;
            if (field == null || !go.activeInHierarchy) { output("refused: no active input field " + p[0]); return; }
            field.text = p.Length > 1 ? p[1] : "";
            // The end-edit event fires as if the user had finished typing.
            field.onEndEdit.Invoke(field.text);
        }

        void Drag(string rest)
        {
            var p = rest.Split(' ');
            WithObject(p[0], go => EngineHost.Drag(go, new Vector2(F(p[1]), F(p[2]))));
        }

        void Move(string rest)
        {
            var p = rest.Split(' ');
            var go = Resolve(p[0]);
            if (go == null) { output("no object " + p[0]); return; }
            // "@path" moves the object onto another object's position. Otherwise three numbers
            // give x, y and z.
            if (p[1].StartsWith("@"))
            {
                var to = Resolve(p[1].Substring(1));
                if (to == null) { output("no object " + p[1].Substring(1)); return; }
                go.transform.position = to.transform.position;
            }
            else go.transform.position = new Vector3(F(p[1]), F(p[2]), F(p[3]));
        }

        // ---- paths ------------------------------------------------------------------------

        /// <summary>All objects in show order (roots in creation order, then depth first), active or not.</summary>
        static IEnumerable<Transform> Tree()
        {
            // Tree and Walk include inactive objects, and Show filters them out.
            foreach (var root in EngineHost.Roots())
                foreach (var t in Walk(root.transform)) yield return t;
        }

        static IEnumerable<Transform> Walk(Transform t)
        {
            yield return t;
            for (int i = 0; i < t.childCount; i++)
                foreach (var c in Walk(t.GetChild(i))) yield return c;
        }

        public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>Names joined by '/', from a root; NAME#2 is the second object of that name (among the candidates) in show order.</summary>
        public static GameObject Resolve(string path)
        {
            // Only the first segment may fall back to matching anywhere in the tree, when no root
            // has that name. Every later segment must be a direct child.
            var segs = path.Split('/');
            List<Transform> cands = EngineHost.Roots().Select(g => g.transform).ToList();
            Transform cur = null;
            for (int i = 0; i < segs.Length; i++)
            {
                var (name, index) = Segment(segs[i]);
                var matches = cands.Where(c => c.name == name).ToList();
                if (i == 0 && matches.Count == 0)
                    matches = Tree().Where(t => t.name == name).ToList();
                // "NAME#3" with two matches gives null.
                if (matches.Count < index) return null;
                cur = matches[index - 1];
                cands = Enumerable.Range(0, cur.childCount).Select(cur.GetChild).ToList();
            }
            return cur != null ? cur.gameObject : null;
        }

        static (string, int) Segment(string s)
        {
            int h = s.LastIndexOf('#');
            // A "#" at position 0, or a suffix that is not a number above 0, is kept as part of
            // the name with index 1.
            if (h > 0 && int.TryParse(s.Substring(h + 1), out int n) && n > 0) return (s.Substring(0, h), n);
            return (s, 1);
        }

        // ---- show ---------------------------------------------------------------------------

        void Show(string path)
        {
            IEnumerable<Transform> list;
            if (path.Length == 0) list = Tree();
            else
            {
                var go = Resolve(path);
                if (go == null) { output("no object " + path); return; }
                list = Walk(go.transform);
            }
            // Inactive objects, and everything under an inactive parent, are left out.
            foreach (var t in list.Where(t => t.gameObject.activeInHierarchy))
                output(Describe(t));
        }

        public static string Describe(Transform t)
        {
            var p = t.position;
            var s = string.Format(Inv, "{0} ({1:0.##}, {2:0.##}, {3:0.##})", PathOf(t), p.x, p.y, p.z);
            var r = t.rotation.eulerAngles;
            var rot = string.Format(Inv, " rot=({0:0.#}, {1:0.#}, {2:0.#})", r.x, r.y, r.z);
            // The rotation is left out when all three angles round to 0.
            if (rot != " rot=(0, 0, 0)") s += rot;
            var go = t.gameObject;
            // The anchors are printed only when they differ, which is the case for stretched UI.
            if (t is RectTransform rt && rt.anchorMax != rt.anchorMin) s += string.Format(Inv, " anchorMax=({0:0.##}, {1:0.##})", rt.anchorMax.x, rt.anchorMax.y);
            var text = go.GetComponent<Text>();
            if (text != null) s += " text=\"" + text.text + "\"";
            var button = go.GetComponent<Button>();
            if (button != null) s += button.interactable ? " [button]" : " [button, not interactable]";
            var image = go.GetComponent<UnityEngine.UI.Image>();
            if (image != null && image.type == UnityEngine.UI.Image.Type.Filled) s += string.Format(Inv, " fill={0:0.##}", image.fillAmount);
            var input = go.GetComponent<InputField>();
            if (input != null) s += " input=\"" + input.text + "\"";
            return s;
        }

        // ---- the program ----------------------------------------------------------------------

        /// <summary>Reads commands from the files named, else from standard input, until quit or the end.</summary>
        public static void Main(string[] args)
        {
            var host = new Host(Console.WriteLine);
            // The files are read one after another, as a single stream of lines.
            IEnumerable<string> lines = args.Length > 0 ? args.SelectMany(File.ReadLines) : ReadStdin();
            foreach (var line in lines)
                if (!host.Run(line)) return;
        }

        static IEnumerable<string> ReadStdin()
        {
            string l;
            while ((l = Console.ReadLine()) != null) yield return l;
        }
    }
}
