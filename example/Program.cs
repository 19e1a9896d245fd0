// The host: creates what the start scene holds, runs the frame loop in real time and passes typed taps to the game.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Game.Logic;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        Engine.PersistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.CurrentDirectory, "persistent");
        Console.WriteLine("Commands: tap <object path> | drag <object path> <dx> <dy> | type <object path> <text> | choose <object path> <option index> | hold <object path> | touch <x> <y> | shake | back | wait <seconds> | screen | quit");

        var logic = StartScene();
        GameState? state = null;

        var input = new BlockingCollection<string>();
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) input.Add(line); input.Add("quit"); }) { IsBackground = true }.Start();

        float waitUntil = 0f;
        while (!Engine.QuitRequested)
        {
            var frameStart = DateTime.UtcNow;
            if (!GestureStep() && Time.time >= waitUntil && input.TryTake(out var command))
                waitUntil = Run(command.Trim());
            if (Engine.QuitRequested) break;
            Engine.Step();
            if (logic.State != state) Console.WriteLine("> game state: " + (state = logic.State));
            var rest = TimeSpan.FromSeconds(Engine.FrameTime) - (DateTime.UtcNow - frameStart);
            if (rest > TimeSpan.Zero) Thread.Sleep(rest);
        }
        return 0;
    }

    // What the start scene holds: the camera with its background fader, the managers created from Resources, the UI manager with its canvas, the event system, GameLogic.
    public static GameLogic StartScene()
    {
        SceneManager.LoadScene("Main");
        new GameObject("Main Camera", typeof(Camera), typeof(Game.BackgroundFader)) { tag = "MainCamera" };
        var managers = new GameObject("Managers");
        managers.SetActive(false);
        managers.AddComponent<ManagersInstantiatorFromResources>().ResourcesPath = "Managers";
        managers.SetActive(true);
        var ui = new GameObject("UIManager");
        new GameObject("Canvas", typeof(Canvas), typeof(CanvasScaler)).transform.SetParent(ui.transform, false);
        ui.AddComponent<UIManager>();
        new GameObject("EventSystem", typeof(EventSystem), typeof(PixelDragThreshold));
        return new GameObject("GameLogic").AddComponent<GameLogic>();
    }

    // The steps of a gesture that lasts several frames, one per frame.
    static readonly Queue<Action> gesture = new Queue<Action>();

    // Before a frame: the next step of the gesture under way; false when there is none.
    public static bool GestureStep()
    {
        if (gesture.Count == 0) return false;
        gesture.Dequeue()();
        return true;
    }

    // One typed line; answers the game time until which the next line waits.
    public static float Run(string command)
    {
        var verb = command.Split(' ')[0];
        var rest = command.Substring(verb.Length).Trim();
        switch (verb)
        {
            case "tap":
                var target = FindActive(rest);
                if (target == null)
                {
                    Console.WriteLine("> nothing at " + rest);
                    break;
                }
                // As Unity's input module: the finger goes down and up, then the click.
                var tap = new PointerEventData(EventSystem.current);
                ExecuteEvents.ExecuteHierarchy(target, tap, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.ExecuteHierarchy(target, tap, ExecuteEvents.pointerUpHandler);
                if (!ExecuteEvents.ExecuteHierarchy(target, tap, ExecuteEvents.pointerClickHandler) && !SendMouseMessages(target, "OnMouseDown", "OnMouseUp"))
                    Console.WriteLine("> nothing handles a tap on " + rest);
                break;
            case "drag":
                var args = rest.Split(' ');
                var dragged = FindActive(args[0]);
                if (dragged == null) Console.WriteLine("> nothing at " + args[0]);
                else Drag(dragged, new Vector2(Parse(args[1]), Parse(args[2])));
                break;
            case "type":
                // The path may hold spaces (a cheat group's name): the shortest start of the line that is an input field.
                InputField field = null;
                var cut = rest.IndexOf(' ');
                while (cut > 0 && (field = FindActive(rest.Substring(0, cut))?.GetComponent<InputField>()) == null) cut = rest.IndexOf(' ', cut + 1);
                if (field == null) Console.WriteLine("> no input field at " + rest.Split(' ')[0]);
                else
                {
                    ExecuteEvents.Execute(field.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
                    field.text = rest.Substring(cut + 1);
                    field.DeactivateInputField();
                }
                break;
            case "hold":
                var held = FindActive(rest);
                if (held == null) Console.WriteLine("> nothing at " + rest);
                else Hold(held);
                break;
            case "choose":
                var dropdown = FindActive(rest.Split(' ')[0])?.GetComponent<TMP_Dropdown>();
                if (dropdown == null) Console.WriteLine("> no dropdown at " + rest.Split(' ')[0]);
                else dropdown.value = int.Parse(rest.Split(' ')[1]);
                break;
            case "touch":
                Engine.Touch(new Vector2(Parse(rest.Split(' ')[0]), Parse(rest.Split(' ')[1])));
                break;
            case "shake":
                Engine.Shake(0.5f);
                break;
            case "back":
                Engine.PressKey(KeyCode.Escape);
                break;
            case "wait":
                return Time.time + Parse(rest);
            case "screen":
                foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).OrderBy(t => t.name))
                    Print(root, 0);
                break;
            case "quit":
                Engine.Quit();
                break;
            case "":
                break;
            default:
                Console.WriteLine("> unknown command: " + command);
                break;
        }
        return 0f;
    }

    static float Parse(string number) => float.Parse(number, System.Globalization.CultureInfo.InvariantCulture);

    // A swipe: the finger goes down on the object, moves by (dx, dy) screen pixels over two thirds of a second and rests a moment
    // before it lifts, through the drag handlers above it.
    static void Drag(GameObject target, Vector2 delta)
    {
        const int steps = 20, rest = 5;
        var handler = ExecuteEvents.GetEventHandler<IDragHandler>(target);
        var pointer = new PointerEventData(EventSystem.current) { position = target.transform.position, pressPosition = target.transform.position, pointerDrag = handler };
        var start = pointer.position;
        gesture.Enqueue(() =>
        {
            ExecuteEvents.Execute(handler, pointer, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.Execute(handler, pointer, ExecuteEvents.beginDragHandler);
            pointer.dragging = true;
        });
        for (int i = 1; i <= steps + rest; i++)
        {
            var position = start + delta * Math.Min(i, steps) / steps;
            gesture.Enqueue(() =>
            {
                pointer.delta = position - pointer.position;
                pointer.position = position;
                ExecuteEvents.Execute(handler, pointer, ExecuteEvents.dragHandler);
            });
        }
        gesture.Enqueue(() =>
        {
            ExecuteEvents.Execute(handler, pointer, ExecuteEvents.endDragHandler);
            pointer.dragging = false;
        });
    }

    // The first active object at that path, looking through every child of a repeated name (the voxel nodes share theirs);
    // "name#n" takes only the n-th child of that name under its parent (the items of a list share theirs).
    static GameObject FindActive(string path)
    {
        var names = path.Split('/');
        var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name == names[0]);
        foreach (var segment in names.Skip(1))
        {
            var hash = segment.LastIndexOf('#');
            int n = 0;
            var name = hash > 0 && int.TryParse(segment.Substring(hash + 1), out n) ? segment.Substring(0, hash) : segment;
            found = found.SelectMany(t => t.Cast<Transform>().Where(c => c.name == name).Skip(n > 0 ? n - 1 : 0).Take(n > 0 ? 1 : int.MaxValue));
        }
        return found.Select(t => t.gameObject).FirstOrDefault(g => g.activeInHierarchy);
    }

    // A finger held on a 3-D object: OnMouseDown, half a second of game time, then OnMouseUp.
    static void Hold(GameObject target)
    {
        gesture.Enqueue(() => SendMouseMessages(target, "OnMouseDown"));
        for (int i = 0; i < 0.5f / Engine.FrameTime; i++) gesture.Enqueue(() => { });
        gesture.Enqueue(() => SendMouseMessages(target, "OnMouseUp"));
    }

    // Unity's mouse messages to a 3-D object, each sent to the behaviours of the collider under the pointer (a tap: OnMouseDown, OnMouseUp).
    static bool SendMouseMessages(GameObject target, params string[] messages)
    {
        var handled = false;
        foreach (var message in messages)
            foreach (var behaviour in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = null;
                for (var type = behaviour.GetType(); type != typeof(MonoBehaviour) && method == null; type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null) continue;
                method.Invoke(behaviour, null);
                handled = true;
            }
        return handled;
    }

    static void Print(Transform node, int depth)
    {
        if (!node.gameObject.activeInHierarchy) return;
        var line = new StringBuilder(new string(' ', depth * 2)).Append(node.name);
        var text = node.GetComponent<TMP_Text>()?.text ?? node.GetComponent<Text>()?.text;
        if (!string.IsNullOrEmpty(text)) line.Append(" \"").Append(text).Append('"');
        if (node.GetComponent<Button>() != null) line.Append(" [button]");
        Console.WriteLine("> " + line);
        foreach (Transform child in node) Print(child, depth + 1);
    }
}
