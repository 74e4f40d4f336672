using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Plays the Unity player: registers the scenes, loads the launcher scene and runs the frame loop, taking
    /// typed commands between frames (click, drag, type, key, wait, show, quit; hold, rclick, console, add).
    /// </summary>
    public static class Player
    {
        private const float FindTimeout = 30f;

        /// <summary>The object a hold still presses (until the next command other than show).</summary>
        private static GameObject _held;

        public static int Main(string[] args)
        {
            string script = null;
            for (int i = 0; i < args.Length - 1; i++)
            {
                switch (args[i])
                {
                    case "--server": EngineLoop.GameServer = args[++i]; break;
                    case "--data": EngineLoop.DataPath = Path.GetFullPath(args[++i]); break;
                    case "--script": script = args[++i]; break;
                }
            }
            Content.Simulator = args.Contains("--simulator");
            TextReader input = script != null ? new StreamReader(script) : Console.In;
            bool interactive = script == null && !Console.IsInputRedirected;
            Start();
            Run(input, interactive);
            return 0;
        }

        /// <summary>Registers the scenes and the popup prefabs' roots and loads the launcher scene, as the player does on start.</summary>
        public static void Start()
        {
            Scenes.Register();
            Prefabs.Register();
            Content.Register();
            SceneManager.LoadNow(Scenes.Launcher, LoadSceneMode.Single);
        }

        private static void Run(TextReader input, bool interactive)
        {
            var commands = new System.Collections.Concurrent.BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    commands.Add(line);
                }
                commands.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();
            while (!EngineLoop.QuitRequested)
            {
                if (commands.TryTake(out string command))
                {
                    Execute(command);
                    continue;
                }
                if (commands.IsCompleted)
                {
                    break;
                }
                EngineLoop.Step();
                if (interactive)
                {
                    Thread.Sleep((int)(EngineLoop.FrameStep * 1000));
                }
            }
            EngineLoop.Quit();
        }

        /// <summary>Runs one typed command; what it did goes to the console. An exception in it is logged and the frames
        /// go on, as the Unity player does with an exception in a script.</summary>
        public static void Execute(string command)
        {
            try
            {
                Perform(command);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Perform(string command)
        {
            string[] parts = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return;
            }
            if (_held != null && parts[0] != "show")
            {
                Release();
            }
            switch (parts[0])
            {
                case "click": Click(Arg(parts, 1)); break;
                case "rclick": RightClick(Arg(parts, 1)); break;
                case "hold": Hold(Arg(parts, 1), float.Parse(Arg(parts, 2), System.Globalization.CultureInfo.InvariantCulture)); break;
                case "console":
                    string answer = Assets.Scripts.Console.ConsoleCommandsRepository.Instance.ExecuteCommand(command.Trim().Substring(parts[0].Length));
                    Console.WriteLine("> " + (answer ?? "unknown console command"));
                    EngineLoop.Step();
                    break;
                case "add": Add(Arg(parts, 1)); break;
                case "drag": Drag(Arg(parts, 1), Arg(parts, 2)); break;
                case "type":
                    GameObject field = WaitFor(Arg(parts, 1));
                    Report(field != null && UiInput.Type(field, Arg(parts, 2)), command);
                    EngineLoop.Step();
                    break;
                case "key":
                    if (Enum.TryParse(Arg(parts, 1), true, out KeyCode key))
                    {
                        Input.Press(key, true);
                        EngineLoop.Step();
                        EngineLoop.Step();
                    }
                    else
                    {
                        Console.WriteLine("> unknown key: " + Arg(parts, 1));
                    }
                    break;
                case "wait":
                    EngineLoop.RunFor(float.Parse(Arg(parts, 1), System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "show": Console.Write(Show()); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("> unknown command: " + command); break;
            }
        }

        private static string Arg(string[] parts, int index)
        {
            return index < parts.Length ? parts[index] : "";
        }

        private static void Report(bool done, string command)
        {
            if (!done)
            {
                Console.WriteLine("> could not: " + command);
            }
        }

        /// <summary>Clicks the Button or Toggle on the object; on an object with no UI control, the pointer is over it
        /// for a frame with the mouse button pressed and released.</summary>
        public static void Click(string name)
        {
            GameObject target = WaitFor(name);
            if (target == null)
            {
                Report(false, "click " + name);
                return;
            }
            if (target.GetComponents<Selectable>().Length > 0 || target.GetComponents<IPointerClickHandler>().Length > 0)
            {
                Report(UiInput.Click(target), "click " + name);
                EngineLoop.Step();
                return;
            }
            Input.PointAt(target);
            Input.Press(KeyCode.Mouse0, true);
            target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            EngineLoop.Step();
            target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            EngineLoop.Step();
            Input.PointAt(null);
        }

        /// <summary>A right click on the object: the pointer is over it for a frame with the right mouse button pressed and released,
        /// and the object gets a right-button pointer click.</summary>
        public static void RightClick(string name)
        {
            GameObject target = WaitFor(name);
            if (target == null)
            {
                Report(false, "rclick " + name);
                return;
            }
            Input.PointAt(target);
            Input.Press(KeyCode.Mouse1, true);
            EngineLoop.Step();
            UiInput.Click(target, PointerEventData.InputButton.Right);
            EngineLoop.Step();
            Input.PointAt(null);
        }

        /// <summary>A long press: the mouse button is held over the object for that many seconds, simulated and real (the
        /// frames are paced, as gestures are timed with a real clock); it is released before the next command other than
        /// show, so that show sees what the press opened.</summary>
        public static void Hold(string name, float seconds)
        {
            GameObject target = WaitFor(name);
            if (target == null)
            {
                Report(false, "hold " + name);
                return;
            }
            _held = target;
            Input.PointAt(target);
            Input.Press(KeyCode.Mouse0, false);
            target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            ExecuteOn<IPointerDownHandler>(target, h => h.OnPointerDown(Pointer(target)));
            float start = Time.unscaledTime;
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!EngineLoop.QuitRequested && Time.unscaledTime - start < seconds)
            {
                EngineLoop.Step();
                Thread.Sleep(Math.Max(0, (int)((Time.unscaledTime - start) * 1000 - clock.ElapsedMilliseconds)));
            }
        }

        private static void Release()
        {
            GameObject target = _held;
            _held = null;
            Input.Release(KeyCode.Mouse0);
            target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            ExecuteOn<IPointerUpHandler>(target, h => h.OnPointerUp(Pointer(target)));
            EngineLoop.Step();
            Input.PointAt(null);
        }

        private static PointerEventData Pointer(GameObject target)
        {
            return new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerPress = target };
        }

        /// <summary>Puts a component of the game's code on a new object of the loaded scene, as a developer drops a script
        /// on an object in the editor.</summary>
        public static void Add(string typeName)
        {
            Type type = typeof(Assets.Scripts.Engine.InitialLoaderScript).Assembly.GetTypes()
                .FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName) && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
            if (type == null)
            {
                Console.WriteLine("> no component: " + typeName);
                return;
            }
            SceneManager.AddRoot(type, SceneManager.GetActiveScene().name);
            EngineLoop.Step();
        }

        /// <summary>Presses over one object, moves over frames and releases over the other.</summary>
        public static void Drag(string name, string targetName)
        {
            GameObject source = WaitFor(name);
            GameObject target = WaitFor(targetName);
            if (source == null || target == null)
            {
                Report(false, "drag " + name + " " + targetName);
                return;
            }
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, pointerPress = source, pointerDrag = source };
            Input.PointAt(source);
            Input.Press(KeyCode.Mouse0, false);
            source.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            ExecuteOn<IPointerDownHandler>(source, h => h.OnPointerDown(data));
            ExecuteOn<IBeginDragHandler>(source, h => h.OnBeginDrag(data));
            EngineLoop.Step();
            for (int i = 0; i < 3; i++)
            {
                source.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
                ExecuteOn<IDragHandler>(source, h => h.OnDrag(data));
                EngineLoop.Step();
            }
            Input.PointAt(target);
            EngineLoop.Step();
            Input.Release(KeyCode.Mouse0);
            source.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            ExecuteOn<IDropHandler>(target, h => h.OnDrop(data));
            ExecuteOn<IEndDragHandler>(source, h => h.OnEndDrag(data));
            ExecuteOn<IPointerUpHandler>(source, h => h.OnPointerUp(data));
            EngineLoop.Step();
            Input.PointAt(null);
        }

        private static void ExecuteOn<T>(GameObject go, Action<T> action) where T : class
        {
            foreach (T handler in go.GetComponents<T>())
            {
                action(handler);
            }
        }

        /// <summary>Runs frames until an active object of that name (or path) is in a loaded scene.</summary>
        public static GameObject WaitFor(string name)
        {
            GameObject found = null;
            EngineLoop.RunUntil(() => (found = Find(name)) != null, FindTimeout);
            return found;
        }

        /// <summary>The active object of that name or path; one with a UI control first. A name ending in [N]
        /// (e.g. PlayerHand/CardPrefab(Clone)[2]) takes the N-th active object of that path, in the order `show` lists them.</summary>
        public static GameObject Find(string name)
        {
            Match nth = Regex.Match(name, @"^(.*)\[(\d+)\]$");
            if (nth.Success)
            {
                return Roots().SelectMany(root => root.GetComponentsInChildren<Transform>()).Select(t => t.gameObject)
                    .Where(go => go.activeInHierarchy && Matches(go, nth.Groups[1].Value)).Skip(int.Parse(nth.Groups[2].Value) - 1).FirstOrDefault();
            }
            GameObject first = null;
            foreach (GameObject root in Roots())
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    GameObject go = t.gameObject;
                    if (!Matches(go, name))
                    {
                        continue;
                    }
                    if (go.GetComponents<Selectable>().Length > 0)
                    {
                        return go;
                    }
                    first = first ?? go;
                }
            }
            return first;
        }

        private static bool Matches(GameObject go, string path)
        {
            string[] parts = path.Split('/');
            Transform t = go.transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.gameObject.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }

        private static IEnumerable<GameObject> Roots()
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);
        }

        /// <summary>The screen: the active objects of the loaded scenes, indented by depth, with the texts they show.</summary>
        public static string Show()
        {
            var text = new StringBuilder();
            foreach (GameObject root in Roots())
            {
                if (root.activeInHierarchy)
                {
                    Describe(root.transform, 0, text);
                }
            }
            return text.ToString();
        }

        private static void Describe(Transform t, int depth, StringBuilder into)
        {
            GameObject go = t.gameObject;
            into.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text label when !string.IsNullOrEmpty(label.text): into.Append(" \"").Append(label.text).Append('"'); break;
                    case InputField field: into.Append(" [input \"").Append(field.text).Append("\"]"); break;
                    case Toggle toggle: into.Append(toggle.isOn ? " [x]" : " [ ]"); break;
                    case Button button: into.Append(button.interactable ? " [button]" : " [button, disabled]"); break;
                    case TMPro.TMP_Text tmp when !string.IsNullOrEmpty(tmp.text): into.Append(" \"").Append(tmp.text).Append('"'); break;
                }
            }
            into.Append('\n');
            foreach (Transform child in t)
            {
                if (child.gameObject.activeSelf)
                {
                    Describe(child, depth + 1, into);
                }
            }
        }
    }
}
