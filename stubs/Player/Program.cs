// The host program: stands in for the Unity player. It adds the game's start object
// (ApplicationController) to a new object, runs fixed-step frames, prints what the game logs and
// takes one typed command a line in place of a touch screen.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Runs the game from a console in place of the player. Command-line options set the save,
    /// prefs and Facebook settings files, the friends folder and a friend to visit; any other or
    /// incomplete option prints the usage and exits with 2. Start loads prefs, adds
    /// ApplicationController to a new object and runs a second of frames before any visit or
    /// command. Each input line then goes to Run until "quit" or the end of input. An exception
    /// prints as an error line and the loop goes on, and prefs are saved once at the end.
    /// </summary>
    public static class Program
    {
        const string Usage = "usage: Player [--save FILE] [--prefs FILE] [--facebook FILE] [--friends DIR] [--visit USERID]";

        public static int Main(string[] args)
        {
            string visit = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--save" && i + 1 < args.Length) GameServer.Server.Instance.SaveFilePath = args[++i];
                else if (args[i] == "--prefs" && i + 1 < args.Length) PlayerPrefs.FilePath = args[++i];
                else if (args[i] == "--facebook" && i + 1 < args.Length) Facebook.Unity.FB.SettingsPath = args[++i];
                else if (args[i] == "--friends" && i + 1 < args.Length) GameServer.Server.Instance.FriendsFolderPath = args[++i];
                else if (args[i] == "--visit" && i + 1 < args.Length) visit = args[++i];
                else { Console.Error.WriteLine(Usage); return 2; }
            }
            Start();
            if (visit != null) Visit(visit);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                try { Console.Write(Run(line)); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
            PlayerPrefs.Save();
            return 0;
        }

        /// <summary>Creates the start object and runs the first second of frames.</summary>
        public static void Start()
        {
            PlayerPrefs.Load();
            new GameObject("ApplicationController").AddComponent<ApplicationController>();
            Engine.Run(1f);
        }

        /// <summary>Starts a visit to a friend's restaurant (VisitController.StartVisit) and runs a second of frames.</summary>
        public static void Visit(string userId)
        {
            VisitController.Instance.StartVisit(userId);
            Engine.Run(1f);
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public static string Run(string line)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            switch (words[0])
            {
                case "show": return Show(words.Length > 1 ? Find(words[1]).transform : null);
                case "wait": Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); return "";
                case "tap":
                    var tapped = Find(words[1]);
                    Pointer(tapped, ExecuteEvents.pointerDownHandler);
                    Pointer(tapped, ExecuteEvents.pointerUpHandler);
                    Pointer(tapped, ExecuteEvents.pointerClickHandler);
                    Engine.Step();
                    return "";
                case "hold":
                    var held = Find(words[1]);
                    Pointer(held, ExecuteEvents.pointerDownHandler);
                    Engine.Run(1f);
                    try { return words.Length > 2 ? Show(Find(words[2]).transform) : ""; }
                    finally { Pointer(held, ExecuteEvents.pointerUpHandler); Engine.Step(); }
                case "drag":
                    var dragged = Find(words[1]);
                    var target = Find(words[2]);
                    // A world object (no RectTransform) is hit at its screen point, as a physics raycaster gives it.
                    var at = target.GetComponent<RectTransform>() != null ? target.transform.position : Camera.main.WorldToScreenPoint(target.transform.position);
                    var data = new PointerEventData(EventSystem.current) { pointerDrag = dragged, position = at };
                    Input.mousePosition = at;
                    ExecuteEvents.Execute(dragged, data, ExecuteEvents.pointerDownHandler);
                    ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
                    ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
                    data.pointerEnter = target;
                    ExecuteEvents.Execute(target, data, ExecuteEvents.pointerEnterHandler);
                    ExecuteEvents.Execute(target, data, ExecuteEvents.dropHandler);
                    ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
                    ExecuteEvents.Execute(dragged, data, ExecuteEvents.pointerUpHandler);
                    Engine.Step();
                    return "";
                case "type":
                    var field = Find(words[1]).GetComponent<InputField>();
                    field.text = words.Length > 2 ? words[2] : "";
                    field.onEndEdit.Invoke(field.text);
                    Engine.Step();
                    return "";
                default: return "unknown command: " + words[0] + "\n";
            }
        }

        static void Pointer<T>(GameObject go, ExecuteEvents.EventFunction<T> step) where T : IEventSystemHandler
        {
            // Each event goes to this object alone through ExecuteEvents.Execute, at its transform
            // position, with no raycast and no search of its parents for a handler. Unity's input
            // module instead sends a real touch to the nearest object from the hit one upward that
            // handles the event.
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current) { position = go.transform.position }, step);
        }

        static GameObject Find(string path)
        {
            var go = path.Contains("[") ? FindIndexed(path.Trim('/').Split('/')) : GameObject.Find("/" + path.Trim('/'));
            if (go == null) throw new ArgumentException("no active object at " + path);
            return go;
        }

        /// <summary>A path whose names may end in [N]: the N-th (from 0) active object of that name.</summary>
        static GameObject FindIndexed(string[] names)
        {
            var level = Engine.RootObjects.Select(g => g.transform);
            Transform found = null;
            foreach (var name in names)
            {
                var open = name.EndsWith("]") ? name.LastIndexOf('[') : -1;
                var index = open < 0 ? 0 : int.Parse(name.Substring(open + 1, name.Length - open - 2));
                found = level.Where(t => t.name == (open < 0 ? name : name.Substring(0, open)) && t.gameObject.activeInHierarchy).Skip(index).FirstOrDefault();
                if (found == null) return null;
                level = Enumerable.Range(0, found.childCount).Select(found.GetChild);
            }
            return found.gameObject;
        }

        /// <summary>The active hierarchy under an object (or every root), one line an object.</summary>
        public static string Show(Transform under)
        {
            var text = new StringWriter();
            foreach (var root in under != null ? new[] { under } : Engine.RootObjects.Select(g => g.transform).ToArray())
                Show(root, 0, text);
            return text.ToString();
        }

        static void Show(Transform t, int depth, StringWriter text)
        {
            if (!t.gameObject.activeInHierarchy) return;
            text.Write(new string(' ', depth * 2) + t.name);
            foreach (var c in t.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text x: text.Write(" text=\"" + x.text + "\""); break;
                    case Image x: text.Write(" sprite=" + (x.sprite != null ? x.sprite.name : "none")); break;
                    case Toggle x: text.Write(" isOn=" + x.isOn); break;
                    case Button x: text.Write(" interactable=" + x.interactable + (x.enabled ? "" : " enabled=False")); break;
                    case InputField x: text.Write(" input=\"" + x.text + "\""); break;
                    case TableController x: text.Write(" at=" + x.transform.localPosition + " chairs=" + string.Join(",", x.State.AttachedChairs.Select(chair => chair.name))); break;
                    case MapObjectController x: text.Write(" at=" + x.transform.localPosition); break;
                    case Light x: text.Write(" rotation=" + x.transform.localEulerAngles); break;
                    case Spine.Unity.SkeletonRenderer x: text.Write(" skin=" + string.Join(",", x.skeleton.Slots.Where(s => s.Attachment != null).Select(s => s.Attachment.Name))); break;
                    case CameraController x: text.Write(" at=" + x.transform.position); break;
                    case CharacterController x: text.Write(" at=" + x.transform.localPosition); break;
                }
            }
            text.WriteLine();
            for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1, text);
        }
    }
}
