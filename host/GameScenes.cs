// The engine's part of the game's two scenes: builds, in code, every object, child path, component and field
// value that the scripts find by name or read from their fields. Art, meshes and sounds are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

public static class GameScenes
{
    /// <summary>
    /// Name of the scene Host.Launch loads first; its builder makes just one object, which carries
    /// InitialScript.
    /// </summary>
    public const string First = "InitialScene";
    /// <summary>
    /// Set in BuildGameScene before the menu builders run, because each builder copies it into its
    /// menu's cam. If they ran earlier, they would copy null or the camera from a previous load.
    /// </summary>
    static Camera menuCamera;

    public static void Register()
    {
        Engine.RegisterScene(First, () => Make("InitialScript").AddComponent<InitialScript>());
        Engine.RegisterScene("GameScene", BuildGameScene);
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // A prefab: kept inactive, so that only its copies run.
    static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    // The node at a relative path, made where missing.
    static Transform Node(Transform root, string path)
    {
        // Searches only direct children, one segment at a time, and makes each missing segment at
        // its parent's origin. On a fresh menu, Node(t, "Scroll/Map") makes Scroll and then Map,
        // and a second call finds both.
        foreach (string n in path.Split('/'))
            root = root.Find(n) ?? Make(n, root).transform;
        return root;
    }

    static Transform Node(Transform root, string path, float x, float y, float z = 0)
    {
        Transform t = Node(root, path);
        t.localPosition = new Vector3(x, y, z);
        return t;
    }

    // A box to hit: the size is its scale.
    static Transform Box(Transform parent, string name, float w, float h, float z = 0)
    {
        // The box sits on the parent's x and y with only a z offset, and its depth is fixed at
        // 0.2. The engine sizes boxes by lossyScale, so a scaled parent scales the hit area too.
        Transform t = Make(name, parent, 0, 0, z).transform;
        t.localScale = new Vector3(w, h, 0.2f);
        t.gameObject.AddComponent<BoxCollider>();
        return t;
    }

    // A button: the node at path, which the script moves and scales, with the box it hits as a child.
    public static Transform Button(Transform menu, string path, float x, float y, float w = 0.6f, float h = 0.25f) =>
        Box(Node(menu, path, x, y, -1), "Collider", w, h);

    public static TextMesh Text(Transform root, string path) => Node(root, path).gameObject.AddComponent<TextMesh>();
    static MeshRenderer Visual(Transform root, string path) => Node(root, path).gameObject.AddComponent<MeshRenderer>();
    /// <summary>
    /// Two keys, 0 at time 0 and 1 at time 1, for the curve fields the scripts read: camSwipe,
    /// smooth, and the start menu's scroll and overlay curves.
    /// </summary>
    static AnimationCurve Linear() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    /// <summary>
    /// One channel at 100 samples a second, so seconds sets the length: Clip("Music0", 600) holds
    /// 60000 samples.
    /// </summary>
    static AudioClip Clip(string name, int seconds) => AudioClip.Create(name, seconds * 100, 1, 100, false);

    /// <summary>
    /// Each menu is a child of group at its origin, so all menus share the group's place, and the
    /// menu's name becomes a path segment, as in MenusGroup/Death/Buttons/Restart.
    /// </summary>
    public static T Menu<T>(Transform group, string name) where T : MonoBehaviour => Make(name, group).AddComponent<T>();

    /// <summary>
    /// Order matters: BuildStart needs the generator that BuildPatches returns, and the menu block
    /// finds MusicManager by name, so BuildMusic must run before it. No Start runs during the
    /// build; Engine.Frame sends Start on the next frame, when ScoreManagers reads the menuList
    /// this method fills.
    /// </summary>
    static void BuildGameScene()
    {
        GameObject controller = Make("Controller");
        controller.AddComponent<Controller>();
        controller.AddComponent<ScoreManagers>();
        controller.AddComponent<IapManager>();
        controller.AddComponent<AchScript>();
        controller.AddComponent<AdMenager>();

        GameObject player = Make("Player");
        player.AddComponent<PlayerController>();
        // The Rigidbody makes the player a moving body for the engine's Collide pass, which tests
        // only boxes that have a Rigidbody against the rest.
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        player.AddComponent<Animation>();
        // At scale 0.6 the player's box is 0.6 wide. Against a 0.8-wide obstacle box centred one
        // lane (1 unit) over, the half-widths sum to 0.7, so a player centred in the next lane
        // misses it.
        player.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        BuildCamera();
        PatchGenerator patches = BuildPatches();
        BuildObstacles();
        BuildMusic();

        // The menus stand apart from the track, before their own camera.
        menuCamera = Make("MenuCamera", null, 0, 1000, -10).AddComponent<Camera>();
        // Rays from MenuCamera face +z from z -10, and Physics.Raycast reports the nearest box. So
        // popup buttons at z -3 come first, then the popup backdrop at -1.5, then the screens'
        // buttons at -1.
        Transform group = Make("MenusGroup", null, 0, 1000).transform;
        // The order must follow Menus, initial 0 to info 6, since scripts index this array with
        // (int)Menus values, as ScoreManagers.Start does for hud.
        var menus = new Transform[] {
            BuildInitial(group), BuildStart(group, patches), BuildHud(group), BuildDeath(group),
            BuildWin(group), BuildIap(group), BuildInfo(group) };
        // The popup stays out of menuList and starts inactive, so its scripts are off and the
        // engine's ray and collision passes skip its boxes.
        Transform popUp = BuildPopUp(group);
        popUp.gameObject.SetActive(false);
        MenuSelect menuSelect = group.gameObject.AddComponent<MenuSelect>();
        menuSelect.menuList = menus;
        menuSelect.PopUpMenu = popUp;
        menuSelect.controller = controller.GetComponent<Controller>();
        menuSelect.musicManager = GameObject.Find("MusicManager").GetComponent<MusicManager>();
    }

    /// <summary>
    /// Builds the chain CamPointGroup, head, camCenter, animationGroup, Camera and hands
    /// CameraFollow each link. The children sit at local zero, so the camera starts at the group's
    /// (0, 3, -6). PlayerController finds this group by its name.
    /// </summary>
    static void BuildCamera()
    {
        GameObject group = Make("CamPointGroup", null, 0, 3, -6);
        CameraFollow follow = group.AddComponent<CameraFollow>();
        follow.camPoint = group.transform;
        follow.head = Node(group.transform, "head");
        follow.camCenter = Node(group.transform, "head/camCenter");
        Transform anim = Node(group.transform, "head/camCenter/animationGroup");
        anim.gameObject.AddComponent<Animation>();
        follow.cam = Make("Camera", anim).AddComponent<Camera>().transform;
        follow.BoostStreaksGroup = Node(group.transform, "BoostStreaks");
        follow.camSwipe = Linear();
    }

    /// <summary>
    /// A 20 by 20 box, far wider than the lanes at x -1, 0 and 1, placed at local z -50; the type
    /// tells CollisionHandler which gate it is.
    /// </summary>
    static GameObject Gate(Transform parent, string name, ObsticalType type)
    {
        GameObject gate = Make(name, parent, 0, 0, -50);
        Box(gate.transform, "Collider", 20, 20).gameObject.AddComponent<CollisionHandler>().obsticalType = type;
        return gate;
    }

    /// <summary>
    /// Three zones with two inactive patch prefabs each, all 200 long, plus a start patch. All of
    /// them go to the PatchGenerator, which shares its object with PatchTerrainController.
    /// </summary>
    static PatchGenerator BuildPatches()
    {
        GameObject group = Make("PatchesGroup");
        PatchGenerator generator = group.AddComponent<PatchGenerator>();
        group.AddComponent<PatchTerrainController>().smooth = Linear();
        Gate(group.transform, "CheckPoint", ObsticalType.CheckPoint);
        Node(group.transform, "CheckPoint/visual").gameObject.AddComponent<Animation>();
        Gate(group.transform, "WinGate", ObsticalType.win);
        Node(group.transform, "WinGate/flare").gameObject.AddComponent<LensFlare>();

        generator.patchPrefabList = new PatchPrefabs[3];
        for (int zone = 0; zone < 3; zone++)
        {
            // One Material per zone, shared by both of the zone's patches through sharedMaterial,
            // so a change to it shows on both.
            var material = new Material();
            generator.patchPrefabList[zone] = new PatchPrefabs { patchPrefab = new GameObject[2] };
            for (int k = 0; k < 2; k++)
            {
                GameObject patch = Prefab("Zone" + (zone + 1) + "Patch" + k);
                patch.AddComponent<PatchProperties>().lenght = 200;
                patch.AddComponent<PatchReset>();
                Visual(patch.transform, "Object004").sharedMaterial = material;
                GameObject pillar = Make("Pillar", patch.transform, 1.5f, 0, 100);
                pillar.AddComponent<Animation>();
                var triger = pillar.AddComponent<DistanceBasedAnimationTriger>();
                triger.clipName = "make";
                triger.IdleName = "idle";
                generator.patchPrefabList[zone][k] = patch;
            }
        }
        GameObject start = Prefab("StartPatch");
        start.AddComponent<PatchProperties>().lenght = 200;
        generator.startPatchPrefabList = new List<GameObject> { start };
        generator.Zone1TextureList = new[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
        generator.Zone2TextureList = new[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
        return generator;
    }

    // A zone's obstacle patterns, of its own obstacle: every level has patterns with no "M" in their names, and each
    // leaves a lane free.
    static List<GameObject> Patterns(int zone, string obstacle)
    {
        var patterns = new List<GameObject>();
        // The x values are the player's lanes: "Pair L" puts obstacles at x -1 and 0, leaving 1
        // free, and "Left" fills only -1.
        float[][] lanes = { new float[] { -1 }, new float[] { 1 }, new float[] { -1, 0 }, new float[] { 0, 1 } };
        string[] names = { "Left", "Right", "Pair L", "Pair R" };
        for (int i = 0; i < lanes.Length; i++)
        {
            GameObject pattern = Prefab("Zone" + zone + " " + names[i]);
            var properties = pattern.AddComponent<ObstacleGroupProperties>();
            properties.lenght = 20;
            properties.DifficultyLevel = i < 2 ? 1 : 2;
            foreach (float x in lanes[i])
                Make(obstacle, pattern.transform, x, 0, 10);
            patterns.Add(pattern);
        }
        return patterns;
    }

    static GameObject Obstacle(string name)
    {
        GameObject obstacle = Prefab(name);
        obstacle.AddComponent<Animation>();
        var triger = obstacle.AddComponent<DistanceBasedAnimationTriger>();
        triger.clipName = "make";
        triger.IdleName = "none";
        // Box sets a depth of 0.2, and the next line makes it 0.8. The box is then 0.8 wide and
        // deep and 1 tall, so a 0.6-scaled player in its lane overlaps it while their z centres
        // are less than 0.7 apart.
        Transform box = Box(obstacle.transform, "Collider", 0.8f, 1);
        box.localScale = new Vector3(0.8f, 1, 0.8f);
        box.gameObject.AddComponent<CollisionHandler>().obsticalType = ObsticalType.Death;
        return obstacle;
    }

    static void BuildObstacles()
    {
        ObstacleManager manager = Make("ObstacleManager").AddComponent<ObstacleManager>();
        manager.obstaclesPrefabs = new List<GameObject> { Obstacle("Block"), Obstacle("Wall"), Obstacle("Spike") };
        manager.patternsPrefabsZone1 = Patterns(1, "Block");
        manager.patternsPrefabsZone2 = Patterns(2, "Wall");
        manager.patternsPrefabsZone3 = Patterns(3, "Spike");
    }

    /// <summary>
    /// Adds three sources on the MusicManager object itself, each with a 600-second clip. There are
    /// no SFX sources, and 21 one-second voice clips, Voice0 to Voice20.
    /// </summary>
    static void BuildMusic()
    {
        GameObject go = Make("MusicManager");
        MusicManager music = go.AddComponent<MusicManager>();
        music.MusicList = new AudioSource[3];
        for (int i = 0; i < 3; i++)
        {
            music.MusicList[i] = go.AddComponent<AudioSource>();
            music.MusicList[i].clip = Clip("Music" + i, 600);
        }
        music.SfxList = new AudioSource[0];
        music.voiceList = new List<AudioClip>();
        for (int i = 0; i < 21; i++)
            music.voiceList.Add(Clip("Voice" + i, 1));
    }

    /// <summary>
    /// The Tap box is 6 by 10, while MenuCamera sees 5.625 by 10 (orthographicSize 5 on a 720 by
    /// 1280 screen), so the box fills the view and a press anywhere hits it.
    /// </summary>
    static Transform BuildInitial(Transform group)
    {
        InitialMenu menu = Menu<InitialMenu>(group, "Initial");
        menu.cam = menuCamera;
        menu.buttonTlist = new[] { Box(Node(menu.transform, "Buttons/Tap"), "Collider", 6, 10) };
        return menu.transform;
    }

    /// <summary>
    /// The map's 13 nodes, CP0 to CP12, each get Locked and Unlocked renderers, a StartButtonPos
    /// and a 0.5 by 0.25 box. CheckPointList[i] and MapButtonTlist[i] share the index i.
    /// </summary>
    static Transform BuildStart(Transform group, PatchGenerator patches)
    {
        StartMenu menu = Menu<StartMenu>(group, "Start");
        Transform t = menu.transform;
        patches.startMenu = menu;
        menu.cam = menuCamera;
        menu.StarttingScrollCurve = Linear();
        menu.StarttingOverlayCurve = Linear();
        menu.startingScrollSpeed = 1;
        // The 6 by 40 drag area sits at z 1, behind the map boxes at 0 and the buttons at -1, so a
        // ray meets any button first.
        menu.scrollClickArea = Box(t, "ClickArea", 6, 40, 1);
        menu.ScrollGO = Node(t, "Scroll");
        Visual(t, "Scroll/Map/Visual/MapGrayOverlay/Overlay");
        Text(t, "Scroll/Map/Visual/Best/BestScore");
        Node(t, "Scroll/Map/Visual/Path/Path2");
        Node(t, "Buttons/Achivements/Visual").gameObject.AddComponent<Animation>();
        menu.CheckPointList = new Transform[13];
        menu.MapButtonTlist = new Transform[13];
        for (int i = 0; i < 13; i++)
        {
            Transform cp = Node(t, "Scroll/Map/Visual/CP" + i, -0.5f, 0);
            Visual(cp, "Locked");
            Visual(cp, "Unlocked");
            // StartButtonPos sits 1 to the right of its CP node and 0.5 nearer the camera; all 13
            // CP nodes share the local position (-0.5, 0, 0).
            Node(cp, "StartButtonPos", 1, 0, -0.5f);
            menu.CheckPointList[i] = cp;
            menu.MapButtonTlist[i] = Box(cp, "Collider", 0.5f, 0.25f);
        }
        Transform start = Node(t, "Scroll/Map/Visual/Start");
        // Buttons under Buttons/Achivements/Visual are offset from that button: Achievements, at
        // local (0, -1, -1), lands at world (1.14, 1001, -2). GameCenter, at (20, -50), lies
        // outside the menu camera's view.
        menu.buttonTlist = new[] {
            Box(start, "Collider", 0.6f, 0.25f),
            Button(t, "Buttons/Info", -1.14f, 2),
            Button(t, "Buttons/Achivements", 1.14f, 2),
            Button(t, "Buttons/Upgrade", 0, -3.5f),
            Button(t, "Buttons/Achivements/Visual/Achievements", 0, -1),
            Button(t, "Buttons/Achivements/Visual/Leaderboards", 0, -1.5f),
            Button(t, "Buttons/Achivements/Visual/SignOut", 0, -2),
            Button(t, "Buttons/GameCenter", 20, -50),
            Button(t, "Buttons/MoreGames", 0, -4.2f) };
        return t;
    }

    static Transform BuildHud(Transform group)
    {
        HudMenu menu = Menu<HudMenu>(group, "Hud");
        Transform t = menu.transform;
        menu.cam = menuCamera;
        Text(t, "Titles/Score/text");
        Text(t, "Titles/NextCp/text");
        Node(t, "Titles/Tutorial");
        // The pause icon has a renderer but no box, so rays pass through it and reach the Tap box.
        Node(t, "Buttons/Pause", 2, 4.5f, -1).gameObject.AddComponent<MeshRenderer>();
        // A screen-wide tap area behind the pause icon.
        menu.buttonTlist = new[] { Box(Node(t, "Buttons/Tap"), "Collider", 6, 10, 0.5f) };
        return t;
    }

    static Transform BuildDeath(Transform group)
    {
        DeathMenu menu = Menu<DeathMenu>(group, "Death");
        Transform t = menu.transform;
        menu.cam = menuCamera;
        foreach (string title in new[] { "Titles/Score/text_NewBest", "Titles/Score/text", "Titles/NextZone/text", "Titles/BestScore/text" })
            Text(t, title);
        // Filled before the Find calls below, because Button makes the SoundMute and SFXMute nodes
        // they look up; in the other order, Find would not find them.
        menu.buttonTlist = new[] {
            Button(t, "Buttons/Restart", 0, -0.5f), Button(t, "Buttons/Quit", -0.96f, 1.9f),
            Button(t, "Buttons/Upgrade", 0, -1.5f), Button(t, "Buttons/Achivements", 1.14f, 2),
            Button(t, "Buttons/Leader", 0.66f, 2, 0.4f), Button(t, "Buttons/SoundMute", 0.95f, 1.5f, 0.4f),
            Button(t, "Buttons/SFXMute", 0.85f, 1.2f, 0.4f), Button(t, "Buttons/MoreGames", 0, -2.5f) };
        menu.soundButtonTransform = t.Find("Buttons/SoundMute");
        foreach (string part in new[] { "SoundOff", "SoundOn", "VisualTrack", "NoTrack" })
            Visual(menu.soundButtonTransform, part);
        Text(menu.soundButtonTransform, "text");
        menu.SFXTransform = t.Find("Buttons/SFXMute");
        Visual(menu.SFXTransform, "On");
        Visual(menu.SFXTransform, "Off");
        return t;
    }

    static Transform BuildWin(Transform group)
    {
        WinMenu menu = Menu<WinMenu>(group, "Win");
        menu.cam = menuCamera;
        menu.buttonTlist = new[] { Button(menu.transform, "Buttons/Quit", 1.14f, 1.95f) };
        return menu.transform;
    }

    static Transform BuildIap(Transform group)
    {
        IapMenu menu = Menu<IapMenu>(group, "Iap");
        Transform t = menu.transform;
        menu.cam = menuCamera;
        Text(t, "Titles/Price/text");
        menu.buttonTlist = new[] { Button(t, "Buttons/Quit", -1.07f, 1.88f), Button(t, "Buttons/Buy", 0, -1), Button(t, "Buttons/Restore", 0, -2) };
        Text(t, "Buttons/Buy/text");
        Text(t, "Busy/Massage/text");
        Node(t, "Busy/Icon").gameObject.AddComponent<Animation>();
        // The busy panel's buttons stand in front of the screen's.
        Node(t, "Busy/Buttons", 0, 0, -0.5f);
        // Busy/Buttons sits at z -0.5 and Button adds -1, so this Quit lands at world z -1.5,
        // ahead of the screen's own Quit at -1 with the same x and y.
        menu.busyButtonTlist = new[] { Button(t, "Busy/Buttons/Quit", -1.07f, 1.88f) };
        return t;
    }

    static Transform BuildInfo(Transform group)
    {
        InfoMenu menu = Menu<InfoMenu>(group, "Info");
        Transform t = menu.transform;
        menu.cam = menuCamera;
        menu.scrollClickArea = Box(t, "ClickArea", 6, 10, 1);
        menu.ScrollGO = Node(t, "Scroll");
        Text(t, "Scroll/text");
        menu.buttonTlist = new[] {
            Button(t, "Buttons/Quit", 1.14f, 1.95f), Button(t, "Buttons/Privacy", -1, -4),
            Button(t, "Buttons/EULA", 0, -4), Button(t, "Buttons/Terms", 1, -4) };
        return t;
    }

    static Transform BuildPopUp(Transform group)
    {
        PopUp popUp = Menu<PopUp>(group, "PopUp");
        Transform t = popUp.transform;
        popUp.cam = menuCamera;
        Text(t, "Titles/discription/text");
        Text(t, "Titles/header/text");
        // In front of the screens' buttons, with a backdrop that keeps taps from the screen below.
        Box(t, "Backdrop", 6, 10, -1.5f);
        // This must run before the buttons are made. Otherwise Node would make Buttons at z 0,
        // leaving OK and Cancel at z -1, level with the screens' buttons, instead of at -3 in
        // front of the backdrop.
        Node(t, "Buttons", 0, 0, -2);
        popUp.buttonTlist = new[] { Button(t, "Buttons/Cancel", -0.8f, -1), Button(t, "Buttons/OK", 0.8f, -1) };
        return t;
    }
}
