// The host program that starts the game, standing in for the engine's player: it creates the shared assets,
// registers the scene builders, loads the Intro scene and runs the command language, a frame loop in game time.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Static fields hold the run's shared assets, and each Boot replaces them. quit is the single stop
/// flag: the quit command and Application.quitting set it, and the read loop, Run and WalkTo all
/// check it.
/// </summary>
public static class Host
{
    public static GameState state;
    public static GameFlavour flavour;
    public static Settings settings;
    public static TextWriter output = Console.Out;
    public static bool quit;

    /// <summary>
    /// --data takes the argument that follows it as the save folder. Any argument that is not a
    /// flag becomes the script path, so the last such argument wins. Without a script, commands are
    /// read from the console.
    /// </summary>
    public static int Main(string[] args)
    {
        string data = null, script = null;
        bool demo = false, convention = false, gog = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": data = args[++i]; break;
                case "--log": Debug.verbose = true; break;
                case "--demo": demo = true; break;
                case "--convention": convention = true; break;
                case "--gog": gog = true; break;
                default: script = args[i]; break;
            }
        }
        Boot(data, demo, convention, gog);
        TextReader input = script == null ? Console.In : new StreamReader(script);
        string line;
        while (!quit && (line = input.ReadLine()) != null)
        {
            // A failing command prints an [error] line and the loop moves on, so one bad line does
            // not end a script. Missing words count too, since they throw on the array index.
            try { Execute(line); }
            catch (Exception e) { output.WriteLine("[error] " + e.Message); }
        }
        // Returns 0 even when commands failed; failures show only as [error] lines.
        return 0;
    }

    public static void Boot(string data, bool demo = false, bool convention = false, bool gog = false)
    {
        Engine.Reset();
        // Seeding with 0 on every Boot makes a script produce the same random values on each run.
        UnityEngine.Random.InitState(0);
        quit = false;
        // With no --data, saves go to a folder under the user's home directory.
        Application.persistentDataPath = data ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".island-camping");
        Application.version = "1.0.0";
        // The editor tools write into the project's art folders: here a folder beside the saves.
        Application.dataPath = Path.Combine(Application.persistentDataPath, "Assets");
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "GUI", "Buildings"));
        // Quitting from inside the game sets quit, which stops the read loop after the current
        // command.
        Application.quitting = () => quit = true;
        Application.urlOpened = url => output.WriteLine("[url] " + url);
        state = ScriptableObject.CreateInstance<GameState>();
        flavour = ScriptableObject.CreateInstance<GameFlavour>();
        flavour.demo = demo;
        flavour.convention = convention;
        flavour.GOG = gog;
        settings = ScriptableObject.CreateInstance<Settings>();
        settings.audioMixer = ScriptableObject.CreateInstance<AudioMixer>();
        // Both achievement stubs are reset, then report each stored achievement as an
        // [achievement] line.
        SteamUserStats.Reset();
        GogGalaxyManager.Reset();
        GogGalaxyManager.enabled = gog;
        SteamUserStats.OnStored = id => output.WriteLine("[achievement] " + id);
        GogGalaxyManager.OnStored = id => output.WriteLine("[achievement] " + id);
        LayerMask.Register(9, "CampBoundaries");
        Engine.SetExecutionOrder(typeof(Game), -100);
        SceneManager.Register("Intro", IntroScene.Build);
        SceneManager.Register("Menu", MenuScene.Build);
        SceneManager.Register("Game", IslandScene.Build);
        SceneManager.Register("Mine", MineScene.Build);
        // Attach clears Printer's remembered scene, so the Intro load below is reported at the end
        // of its first frame. The scene builders must be registered before this load.
        Printer.Attach();
        SceneManager.LoadNow("Intro");
    }

    /// <summary>
    /// Null when no Game exists, as in the Intro and Menu scenes; input commands there throw and
    /// are reported as errors.
    /// </summary>
    private static PlayerInput Inputs { get { return Game.Instance ? Game.Instance.inputs : null; } }

    /// <summary>
    /// Text after '#' is a comment, and blank lines are skipped. Most commands end with one
    /// Engine.Frame so their effect is processed before the next line runs.
    /// </summary>
    public static void Execute(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        var w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        switch (w[0])
        {
            case "wait": Run(F(w[1])); break;
            case "press": Inputs.Tap(w[1]); Engine.Frame(); break;
            // For example, "hold Jump 0.5" keeps Jump performed for half a second of frames, then
            // releases it.
            case "hold": Inputs.Perform(w[1]); Run(F(w[2])); Inputs.Release(w[1]); Engine.Frame(); break;
            // move x y seconds sets the Move stick to (x, y) for that time, then centres it again.
            case "move": Inputs.SetValue("Move", new Vector2(F(w[1]), F(w[2]))); Run(F(w[3])); Inputs.SetValue("Move", Vector2.zero); Engine.Frame(); break;
            case "walkto": WalkTo(w[1], w.Length > 2 ? F(w[2]) : 30f); break;
            case "click": Find<Button>(w[1], w.Length > 2 ? int.Parse(w[2]) : 1).Press(); Engine.Frame(); break;
            case "toggle": Find<Toggle>(w[1]).isOn = w[2] == "on"; Engine.Frame(); break;
            case "slide": Find<Slider>(w[1]).value = F(w[2]); Engine.Frame(); break;
            case "choose": Find<Dropdown>(w[1]).value = int.Parse(w[2]); Engine.Frame(); break;
            case "key": InputSystem.Key(w[1]); Engine.Frame(); break;
            case "show": Printer.Show(); break;
            case "state": Printer.State(); break;
            // The remaining words are joined with single spaces to form the ContextMenu item name.
            case "menu": ContextMenu(w[1], string.Join(" ", w.Skip(2))); Engine.Frame(); break;
            case "quit": quit = true; break;
            default: output.WriteLine("[error] unknown command " + w[0]); break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same on every machine locale.
    /// </summary>
    private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// The frame count is seconds divided by the frame time, rounded, and at least 1. With a frame
    /// time of 0.02 s, 0.5 gives 25 frames and 0 gives 1. The loop stops early if quit is set.
    /// </summary>
    public static void Run(float seconds)
    {
        int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.FrameTime));
        for (int i = 0; i < frames && !quit; i++) Engine.Frame();
    }

    // The n-th active object of that name holding a T (list rows share their prefab's name).
    public static T Find<T>(string name, int n = 1) where T : Component
    {
        // Skip(n - 1) makes n = 1 the first match. Objects without a T are filtered out before
        // counting, so n counts only holders of T.
        var c = Engine.AllGameObjects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<T>()).Where(x => x != null).Skip(n - 1).FirstOrDefault();
        if (c == null) throw new ArgumentException("no " + typeof(T).Name + " named " + name);
        return c;
    }

    // Holds Move toward the named object until the player's interaction collider touches it.
    private static void WalkTo(string name, float maxSeconds)
    {
        var target = GameObject.Find(name);
        if (!target) throw new ArgumentException("nothing named " + name);
        var player = Game.Instance.player;
        // Time advances by one frame time per step, so maxSeconds (30 by default) caps the walk in
        // game time. The walk also stops if the player or the target is destroyed.
        for (float t = 0; t < maxSeconds && !quit && player && target; t += Engine.FrameTime)
        {
            if (player.interactableCandidates.Any(i => i && i.gameObject == target) || player.currentCamp && player.currentCamp.gameObject == target) break;
            Vector3 d = target.transform.position - player.transform.position;
            d.y = 0;
            // This also stops within 0.3 units on the ground plane, for targets that never become
            // interaction candidates.
            if (d.magnitude < 0.3f) break;
            Vector3 camForward = Game.Instance.mainCamera.transform.forward;
            camForward.y = 0;
            // A camera looking straight down has no flat forward, so world forward is used
            // instead.
            camForward = camForward.sqrMagnitude > 0 ? camForward.normalized : Vector3.forward;
            // Forward is turned a quarter turn clockwise seen from above: forward (0,0,1) gives
            // right (1,0,0).
            Vector3 camRight = new Vector3(camForward.z, 0, -camForward.x);
            d = d.normalized;
            // The direction is expressed in camera terms. With the camera facing +z and the target
            // due east, Move becomes (1, 0).
            Inputs.SetValue("Move", new Vector2(Vector3.Dot(d, camRight), Vector3.Dot(d, camForward)));
            Engine.Frame();
        }
        // The stick is centred even after an early stop; the check covers a Game destroyed during
        // the walk.
        if (Inputs) Inputs.SetValue("Move", Vector2.zero);
        Engine.Frame();
    }

    /// <summary>
    /// Searches every MonoBehaviour on the first object with that name, including non-public
    /// methods. It invokes, without arguments, the first method whose ContextMenu item equals the
    /// command.
    /// </summary>
    private static void ContextMenu(string name, string command)
    {
        var go = GameObject.Find(name);
        if (!go) throw new ArgumentException("nothing named " + name);
        foreach (var c in go.GetComponents<MonoBehaviour>())
            foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.GetCustomAttribute<ContextMenu>()?.menuItem == command) { m.Invoke(c, null); return; }
        throw new ArgumentException("no command " + command + " on " + name);
    }
}
