// The host: creates what the start scene holds, runs the frame loop in real time and passes typed taps to the game.
using System;
using System.Collections.Concurrent;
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
        Console.WriteLine("Commands: tap <object path> | wait <seconds> | screen | quit");

        var logic = StartScene();
        GameState? state = null;

        var input = new BlockingCollection<string>();
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) input.Add(line); input.Add("quit"); }) { IsBackground = true }.Start();

        float waitUntil = 0f;
        while (!Engine.QuitRequested)
        {
            var frameStart = DateTime.UtcNow;
            if (Time.time >= waitUntil && input.TryTake(out var command))
                waitUntil = Run(command.Trim());
            if (Engine.QuitRequested) break;
            FollowGameplayScene();
            Engine.Step();
            if (logic.State != state) Console.WriteLine("> game state: " + (state = logic.State));
            var rest = TimeSpan.FromSeconds(Engine.FrameTime) - (DateTime.UtcNow - frameStart);
            if (rest > TimeSpan.Zero) Thread.Sleep(rest);
        }
        return 0;
    }

    // What the start scene holds: the camera, the managers created from Resources, the UI manager with its canvas, the event system, GameLogic.
    public static GameLogic StartScene()
    {
        SceneManager.LoadScene("Main");
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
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

    static float Run(string command)
    {
        var verb = command.Split(' ')[0];
        var rest = command.Substring(verb.Length).Trim();
        switch (verb)
        {
            case "tap":
                var target = FindActive(rest);
                if (target == null) Console.WriteLine("> nothing at " + rest);
                else if (!ExecuteEvents.ExecuteHierarchy(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler)
                    && !TapObject(target))
                    Console.WriteLine("> nothing handles a tap on " + rest);
                break;
            case "wait":
                return Time.time + float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture);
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

    // The first active object at that path, looking through every child of a repeated name (the voxel nodes share theirs).
    static GameObject FindActive(string path)
    {
        var names = path.Split('/');
        var found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name == names[0]);
        foreach (var name in names.Skip(1))
            found = found.SelectMany(t => t.Cast<Transform>()).Where(t => t.name == name);
        return found.Select(t => t.gameObject).FirstOrDefault(g => g.activeInHierarchy);
    }

    // A tap on a 3-D object: Unity sends OnMouseDown and OnMouseUp to the behaviours of the collider under the pointer.
    static bool TapObject(GameObject target)
    {
        var handled = false;
        foreach (var message in new[] { "OnMouseDown", "OnMouseUp" })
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

    // What the Gameplay scene holds while the game has it loaded: the gameplay camera.
    static GameObject gameplayCamera;

    static void FollowGameplayScene()
    {
        var loaded = SceneManager.GetSceneByName("Gameplay").IsValid();
        if (loaded && gameplayCamera == null)
            gameplayCamera = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Screens/Gameplay/GameplayCamera"));
        else if (!loaded && gameplayCamera != null)
            UnityEngine.Object.Destroy(gameplayCamera);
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
