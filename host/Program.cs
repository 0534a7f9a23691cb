// The start: does the engine's part. It loads the first scene, runs 60 frames a second of game time and feeds the
// commands read from standard input, one a line; every log line, OpenURL and Quit is printed.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
    public static void Main(string[] args)
    {
        if (args.Length > 0) PlayerPrefs.Open(args[0]);
        Engine.Output = Console.WriteLine;
        Launch();
        string line;
        while (!Engine.quitRequested && (line = Console.In.ReadLine()) != null && line.Trim() != "quit")
            Command(line.Trim());
        PlayerPrefs.Save();
    }

    public static void Launch()
    {
        Engine.quitRequested = false;
        GameScenes.Register();
        Engine.LoadScene(GameScenes.First);
        Frames(2);
    }

    public static void Command(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "frames": Frames(int.Parse(arg)); break;
            case "tap": Tap(arg); break;
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
            case "tilt": Input.acceleration = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0, 0); break;
            case "show": Show(); break;
            case "": break;
            default: Console.WriteLine("commands: frames N, tap PATH, key NAME, tilt X, show, quit"); break;
        }
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quitRequested; i++) Engine.Frame();
    }

    // Presses and releases the pointer over the active object at path, as the menu camera sees it.
    public static void Tap(string path)
    {
        GameObject target = GameObject.Find(path), cam = GameObject.Find("MenuCamera");
        if (target == null || cam == null) { Console.WriteLine("no active object at " + path); return; }
        Input.mousePosition = cam.GetComponent<Camera>().WorldToScreenPoint(target.transform.position);
        Input.SetMouseButton(true);
        Frames(1);
        Input.SetMouseButton(false);
        Frames(1);
    }

    public static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        Frames(1);
        Input.SetKey(key, false);
        Frames(1);
    }

    public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    static void Show()
    {
        foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            Console.WriteLine(PathOf(text.transform) + ": " + text.text.Replace("\n", "\\n"));
        GameObject controller = GameObject.Find("Controller"), player = GameObject.Find("Player");
        if (controller != null) Console.WriteLine("score: " + controller.GetComponent<ScoreManagers>().score);
        if (player == null) return;
        Console.WriteLine("player: " + player.transform.position);
        // What stands on the track in the next 200 units: obstacles and gates.
        float z = player.transform.position.z;
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<CollisionHandler>().Select(c => c.transform)
            .Where(t => t.position.z > z && t.position.z < z + 200).OrderBy(t => t.position.z))
            Console.WriteLine("ahead: " + t.parent.name + " " + t.position);
    }
}
