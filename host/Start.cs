// The start's boot and its device commands (see README.md): wait, tap, down, move, up, click, call, key, screen, quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Host
{
    public class Start
    {
        /// <summary>The scene the game opens when no scene is named.</summary>
        public const string BootScene = "Boot";

        private readonly TextWriter output;

        public Start(TextWriter output = null)
        {
            this.output = output ?? Console.Out;
        }

        /// <summary>Clears the engine, registers the scene builders, creates the boot objects and loads the first scene.</summary>
        public void Boot(string scene = null)
        {
            EngineLoop.Reset();
            GameFramework.Utility.Random.SetSeed(0);
            Scenes.Register();
            Scenes.CreateBootObjects(scene == null);
            SceneManager.LoadScene(scene ?? BootScene);
            EngineLoop.Step();
        }

        /// <summary>Reads one command a line until quit or the end of input.</summary>
        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!Execute(line)) break;
            }
        }

        /// <summary>Runs one command; false on quit.</summary>
        public bool Execute(string line)
        {
            // Words split at spaces; one in double quotes may hold spaces.
            string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            try
            {
                switch (words[0])
                {
                    case "quit":
                        return false;
                    case "wait":
                        EngineLoop.Run(Number(words[1]));
                        break;
                    case "tap":
                        Finger(Point(words), true);
                        EngineLoop.Step();
                        Finger(Point(words), false);
                        EngineLoop.Step();
                        break;
                    case "down":
                        Finger(Point(words), true);
                        EngineLoop.Step();
                        break;
                    case "move":
                        Finger(Point(words), null);
                        EngineLoop.Step();
                        break;
                    case "up":
                        Finger(Point(words), false);
                        EngineLoop.Step();
                        break;
                    case "click":
                        Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                        EngineLoop.Step();
                        break;
                    case "call":
                        Call(words[1], words[2], words.Skip(3).ToArray());
                        EngineLoop.Step();
                        break;
                    case "key":
                        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                        EngineLoop.Step();
                        break;
                    case "screen":
                        output.Write(Screen());
                        break;
                    default:
                        output.WriteLine($"unknown command: {words[0]}");
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is InvalidOperationException)
            {
                output.WriteLine($"bad command '{line.Trim()}': {e.Message}");
            }
            return true;
        }

        private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        private static Vector3 Point(string[] words) => new Vector3(Number(words[1]), Number(words[2]), 0f);

        /// <summary>A finger at a world point reaches the mouse and Lean.Touch in screen pixels, through the camera.</summary>
        private static void Finger(Vector3 point, bool? pressed)
        {
            if (Camera.main is Camera camera) point = camera.WorldToScreenPoint(point);
            Input.SetMouse(point, pressed);
            Touch.Feed(point, pressed);
        }

        /// <summary>The n-th object of that name, in the order the screen prints them.</summary>
        private static GameObject Find(string name, bool activeOnly, int n = 1)
        {
            var match = EngineLoop.RootObjects().SelectMany(r => r.GetComponentsInChildren<Transform>(true))
                .Select(t => t.gameObject).Where(o => o.name == name && (!activeOnly || o.activeInHierarchy)).ToArray();
            if (match.Length < n) throw new ArgumentException($"no {(activeOnly ? "active " : "")}object named {name} ({n})");
            return match[n - 1];
        }

        /// <summary>A player's tap on the active button of the named object (the n-th of that name).</summary>
        private void Click(string name, int n)
        {
            GameObject go = Find(name, true, n);
            var handlers = go.GetComponents<IPointerClickHandler>();
            if (handlers.Length == 0) throw new ArgumentException($"{name} has no button");
            foreach (var h in handlers)
            {
                // As Unity's event system: an exception in a click handler is logged and the loop goes on.
                try
                {
                    h.OnPointerClick(new PointerEventData { position = go.transform.position, clickTime = Time.unscaledTime });
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>What an inspector button or context menu does in the editor.</summary>
        private void Call(string name, string method, string[] args)
        {
            GameObject go = Find(name, false);
            foreach (var c in go.GetComponents<Component>())
            {
                var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
                if (m == null) continue;
                var values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
                try
                {
                    object result = m.Invoke(c, values);
                    if (result != null && m.ReturnType != typeof(void)) output.WriteLine(result);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
                return;
            }
            throw new ArgumentException($"{name} has no method {method} with {args.Length} arguments");
        }

        private static object Convert(string word, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, word);
            if (type.IsArray)
            {
                // A params array: its items separated by commas in one word.
                string[] items = word.Split(',');
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType()), i);
                return array;
            }
            return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
        }

        /// <summary>Every active object as an indented tree with its position and the text (input, dropdown choice, image or line) it shows.</summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"--- screen: {SceneManager.GetActiveScene().name}, t={Time.time:F2}s");
            foreach (var root in EngineLoop.RootObjects()) Print(root.transform, 0, sb);
            return sb.AppendLine("--- end of screen").ToString();
        }

        private static void Print(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf) return;
            Vector3 p = t.position;
            sb.Append(' ', depth * 2).Append(t.name).Append(string.Format(CultureInfo.InvariantCulture, " ({0:F2}, {1:F2})", p.x, p.y));
            var text = t.GetComponent<TMP_Text>();
            if (text != null && text.text.Length > 0) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            var input = t.GetComponent<TMP_InputField>();
            if (input != null && input.text.Length > 0) sb.Append(" \"").Append(input.text).Append('"');
            var dropdown = t.GetComponent<TMP_Dropdown>();
            if (dropdown != null && dropdown.value < dropdown.options.Count) sb.Append(" <").Append(dropdown.options[dropdown.value].text).Append('>');
            var image = t.GetComponent<UnityEngine.UI.Image>();
            if (image != null && image.sprite != null) sb.Append(" [").Append(image.sprite.name).Append(']');
            var line = t.GetComponent<LineRenderer>();
            if (line != null && line.positionCount > 1 && line.startWidth > 0f && line.GetPosition(0) != line.GetPosition(line.positionCount - 1))
            {
                Vector3 a = line.GetPosition(0), b = line.GetPosition(line.positionCount - 1);
                sb.Append(string.Format(CultureInfo.InvariantCulture, " line ({0:F2}, {1:F2})-({2:F2}, {3:F2})", a.x, a.y, b.x, b.y));
            }
            sb.AppendLine();
            foreach (Transform child in t) Print(child, depth + 1, sb);
        }
    }
}
