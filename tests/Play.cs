using System;
using System.Linq;
using UnityEngine;

// Launches the game through the host, as a player would, and reads what it shows.
static class Play
{
    public const string InitialTap = "MenusGroup/Initial/Buttons/Tap/Collider";
    public const string StartButton = "MenusGroup/Start/Scroll/Map/Visual/Start/Collider";
    public const string HudTap = "MenusGroup/Hud/Buttons/Tap/Collider";

    // A fresh launch with the saved settings given as key/value pairs ("SaleBanner" is set, so the sale pop-up stays shut).
    public static void Launch(params object[] prefs)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString("SaleBanner", "true");
        for (int i = 0; i < prefs.Length; i += 2)
            if (prefs[i + 1] is int n) PlayerPrefs.SetInt((string)prefs[i], n);
            else PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
        Time.timeScale = 1;
        Input.acceleration = Vector3.zero;
        Engine.log.Clear();
        Host.Launch();
    }

    // To the start screen, then a run begun from the chosen checkpoint and started by the HUD's tap.
    public static void StartRun()
    {
        Host.Tap(InitialTap);
        Host.Tap(StartButton);
        Host.Tap(HudTap);
    }

    public static T Get<T>(string path) where T : Component => GameObject.Find(path).GetComponent<T>();
    public static Controller Controller => Get<Controller>("Controller");
    public static ScoreManagers Score => Get<ScoreManagers>("Controller");
    public static Transform Player => GameObject.Find("Player").transform;
    public static MenuSelect Menus => Get<MenuSelect>("MenusGroup");
    public static bool Shows(Menus menu) => Menus.menuList[(int)menu].gameObject.activeSelf;
    public static string Text(string path) => Get<TextMesh>(path).text;
    public static int Logged(string line) => Engine.log.Count(l => l.Contains(line));

    // Plays frames until the player has run to distance d (in the score's units) or the run has ended.
    public static void RunTo(float d)
    {
        for (int i = 0; i < 100000 && !Controller.gamePaused && Player.position.z < d * Controller.DistanceFactor; i++)
            Host.Frames(1);
    }

    // Leaves each zone the one pattern that blocks the left lane alone; to be called before the run starts.
    public static void LeftOnly()
    {
        var m = Get<ObstacleManager>("ObstacleManager");
        foreach (var zone in new[] { m.patternsPrefabsZone1, m.patternsPrefabsZone2, m.patternsPrefabsZone3 })
            zone.RemoveAll(p => !p.name.EndsWith(" Left"));
    }
}
