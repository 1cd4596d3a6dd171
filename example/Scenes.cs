// Shared pieces of the host's scene builders: objects made as a scene file would hold them, and the Game
// managers every scene but the intro carries. Placeholder art only: no sprites, meshes or sounds.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Each helper builds objects the way a scene file would hold them; Fill, Window and Prefab build
/// on Add, so callers get components whose child references are already wired.
/// </summary>
public static class Make
{
    public static GameObject Obj(string name, Transform parent = null, Vector3? position = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        // The position is in world space and is applied after parenting, so it wins over the
        // parent's placement; Obj("Boom", crane.transform, new Vector3(-80, 6, 110)) lands at that
        // world point wherever the crane stands.
        if (position.HasValue) go.transform.position = position.Value;
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, Vector3? position = null) where T : Component
    {
        return Obj(name, parent, position).AddComponent<T>();
    }

    // A window starts closed, as in the scene files.
    public static T Window<T>(string name, Transform parent = null) where T : Window
    {
        // Fill runs while the object is still active, then the window is deactivated, so it shows
        // only once something activates it.
        var w = Fill(Add<T>(name, parent));
        w.gameObject.SetActive(false);
        return w;
    }

    public static T Prefab<T>(string name) where T : Component
    {
        // The component goes onto the object Engine.Prefab returns, and its empty fields are then
        // filled like those of a scene object.
        return Fill(Engine.Prefab(name).AddComponent<T>());
    }

    public static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
    {
        var b = Add<Button>(name, parent);
        if (onClick != null) b.onClick.AddListener(onClick);
        // Without a label the button shows its own name, e.g. Button("Quit", parent, onClick)
        // reads "Quit".
        Add<Text>("Label", b.transform).text = label ?? name;
        return b;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static TextAsset Dialogue(string name)
    {
        // Resources.Load returns null when no asset under Dialogues has that name, and Villager
        // stores that null as the dialogue.
        return Resources.Load<TextAsset>("Dialogues/" + name);
    }

    public static void Set(object target, string field, object value)
    {
        // Private fields are reached too; if the type has no field of that name, GetField returns
        // null and the SetValue call throws a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Field types outside this list, other than GameObject and Transform, are left null by Fill.
    /// </summary>
    private static readonly Type[] childTypes = { typeof(Text), typeof(Image), typeof(RawImage), typeof(Button), typeof(Toggle), typeof(Slider), typeof(AudioSource), typeof(Light), typeof(ParticleSystem), typeof(Animator), typeof(RectTransform) };

    // Gives every empty reference field of a component (UI parts, objects, sounds, lights) a child object of
    // that name, as the scene's wiring would. Window's own selection fields stay for the builder.
    public static T Fill<T>(T c) where T : Component
    {
        // The walk goes up from the concrete type and stops at MonoBehaviour or Window, so fields
        // declared there or higher are never touched; HeadUpDisplay's own fields are filled,
        // Window's are not.
        for (var type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Window) && type != null; type = type.BaseType)
        {
            // DeclaredOnly lists just each level's own fields, so an inherited field is visited
            // once, at its declaring type, and private fields of base classes are reached as well.
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only fields Unity serializes, public or marked SerializeField, are filled, as a
                // scene file could only wire those.
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                // A field holding a live object is kept; Unity's bool test also treats a destroyed
                // object as empty, so that one is replaced.
                if (f.GetValue(c) is UnityEngine.Object o && o) continue;
                // A Selectable field gets a Button child.
                Type t = f.FieldType == typeof(Selectable) ? typeof(Button) : f.FieldType;
                // Each child is named after its field, e.g. the field coinsText becomes a child
                // "coinsText"; Managers relies on those names when it looks up levelText.
                if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.transform));
                else if (t == typeof(Transform)) f.SetValue(c, Obj(f.Name, c.transform).transform);
                else if (Array.IndexOf(childTypes, t) >= 0) f.SetValue(c, Obj(f.Name, c.transform).AddComponent(t));
            }
        }
        return c;
    }

    // The Game object with its managers, shared assets and prefabs: what every scene but the intro holds.
    public static Game Managers()
    {
        var go = Obj("Game");
        var inputs = go.AddComponent<PlayerInput>();
        // The action map is read from the JSON of the Controls text asset, and GameData overwrites
        // Game's serialized fields before the host's state, flavour and settings replace those
        // three.
        inputs.actions = InputActionAsset.FromJson(Resources.Load<TextAsset>("Controls").text);
        var game = go.AddComponent<Game>();
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("GameData").text, game);
        game.state = Host.state;
        game.flavour = Host.flavour;
        game.settings = Host.settings;
        game.inputs = inputs;

        var weather = Add<Weather>("Weather");
        // Weather gets the same Host.state object as the Game, so both read one state.
        weather.gameState = Host.state;
        weather.dayCycle = true;
        weather.speedFactor = 1f;
        weather.sun = Add<Light>("Sun", weather.transform);
        weather.dayCycles = DayCycles();
        game.weather = weather;
        game.quest = Add<Quest>("Quest");
        var sound = Add<SoundManager>("SoundManager");
        sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
        sound.clips = Clips("BrowsedBuilding", "Built", "CampFound", "CashRegister", "CollectItem", "LevelUp", "NewQuest", "NextBuilding", "Notification", "OpenBarrel", "OpenCrate", "PageTurn", "QuestCompleted");
        game.soundManager = sound;
        game.cheats = Add<Cheats>("Cheats");
        game.cheats.cheats = new List<Cheats.Cheat>();
        game.cheats.keySequence = new List<Cheats.ActionName>();
        game.mainCamera = Add<Camera>("Main Camera");
        game.mainCamera.tag = "MainCamera";
        game.UICamera = Add<Camera>("UI Camera");
        game.fonts = Add<Fonts>("Fonts");

        var canvas = Obj("Canvas").transform;
        game.fader = Add<Image>("Fader", canvas);
        // The HUD is filled first, so its text fields and containers exist before they are moved
        // below.
        game.hud = Fill(Add<HeadUpDisplay>("HUD", canvas));
        game.hud.campInfos = Fill(Add<UiCampInfos>("CampInfos", game.hud.transform));
        game.hud.campInfos.happiness = Fill(Add<UiSmiley>("Happiness", game.hud.campInfos.transform));
        game.hud.campInfos.gameObject.SetActive(false);
        // The resource texts lie in their container (shown in a camp), the level texts in the level panel.
        foreach (var t in new[] { game.hud.coinsText, game.hud.woodText, game.hud.metalText, game.hud.fabricText, game.hud.mushroomsText }) t.transform.SetParent(game.hud.resourcesContainer.transform, false);
        // Transform.Find searches only direct children, which works here because Fill parented
        // these texts straight to the HUD.
        foreach (var n in new[] { "levelText", "experienceText" }) game.hud.transform.Find(n).SetParent(game.hud.levelPanel.transform, false);
        game.hud.resourcesContainer.SetActive(false);
        // Created with a RectTransform and left without a parent.
        game.captionsContainer = new GameObject("Captions", typeof(RectTransform));
        game.messagesContainer = Obj("Messages", canvas);
        game.notificationsContainer = Obj("Notifications", canvas);

        var refs = Add<Refs>("Refs");
        refs.blurredVolume = Add<Volume>("BlurredVolume");
        refs.caption = Prefab<Caption>("Caption");
        refs.caption.choices = new List<string>();
        var hint = Obj("Hint", refs.caption.transform);
        // The hint field, which Fill created directly under the caption, is moved into the new
        // Hint child.
        refs.caption.hintfield.transform.SetParent(hint.transform, false);
        refs.message = Prefab<Message>("Message");
        refs.tooltip = Prefab<Message>("Tooltip");
        refs.notification = Prefab<Message>("Notification");
        refs.captionIcon = Prefab<CaptionIcon>("CaptionIcon");
        refs.colors = Add<Colors>("Colors");
        refs.colors.danger = new Color(0.8f, 0.2f, 0.2f);
        refs.colors.grey = new Color(0.5f, 0.5f, 0.5f);
        refs.colors.accent = new Color(0.2f, 0.6f, 0.3f);
        refs.loadingText = Obj("LoadingText", canvas);
        refs.loadingText.SetActive(false);
        refs.sleepText = Obj("SleepText", canvas);
        refs.sleepText.SetActive(false);
        refs.forbiddenPlacement = new Material();
        refs.gizmoMove = Engine.Prefab("GizmoMove");
        refs.gizmoRotate = Engine.Prefab("GizmoRotate");
        refs.poofFX = Engine.Prefab("PoofFX");
        refs.sleepFX = Engine.Prefab("SleepFX");
        refs.sprinklesFX = Engine.Prefab("SprinklesFX");
        game.refs = refs;
        return game;
    }

    public static List<AudioClip> Clips(params string[] names)
    {
        var clips = new List<AudioClip>();
        // Each clip carries only its name, the key SoundManager.Play searches by.
        foreach (var n in names) clips.Add(new AudioClip { name = n });
        return clips;
    }

    // Stands in for the day-cycle art: row 225's alpha is the daylight, dark from 0.85 of a day to 0.2.
    public static Texture2D DayCycles()
    {
        var tex = new Texture2D(1024, 256);
        for (int x = 0; x < 1024; x++)
        {
            float day = x / 1024f;
            // Light ramps over 0.05 of a day at each edge: 0 at day 0.2, 1 from 0.25 to 0.8, 0
            // again at 0.85; x = 230 gives day ≈ 0.2246 and light ≈ 0.49.
            float light = Mathf.Clamp01(Mathf.Min((day - 0.2f) / 0.05f, (0.85f - day) / 0.05f));
            // Only every 25th row (0, 25, … 250) is written; rows 225 and 250 take the light as
            // alpha, the others a fixed 0.5.
            for (int y = 0; y < 256; y += 25)
                tex.SetPixel(x, y, new Color(light, light, light, y >= 225 ? light : 0.5f));
        }
        return tex;
    }

    // A villager as its prefab holds it: the Npc script (or a subclass), Interactable with its dialogue script,
    // agent, obstacle, animator, a trigger to talk in, a body collider (on Ignore Raycast, so no wall to the
    // player), and the rig's head and gaze children.
    public static T Villager<T>(string name, Vector3 position, string dialogue = null, bool spawned = true) where T : Npc
    {
        var go = Obj(name, null, position);
        go.layer = 2;
        // The capsule's centre is raised one unit, so the default two-unit-high capsule stands on
        // the ground from the object's origin.
        go.AddComponent<CapsuleCollider>().center = Vector3.up;
        var talk = go.AddComponent<SphereCollider>();
        talk.isTrigger = true;
        talk.radius = 1.5f;
        go.AddComponent<NavMeshAgent>();
        // The obstacle starts disabled, so only the agent is active at first.
        go.AddComponent<NavMeshObstacle>().enabled = false;
        go.AddComponent<Animator>();
        var inter = go.AddComponent<Interactable>();
        // The dialogue is named after the villager unless another name is given.
        inter.dialogue = Dialogue(dialogue ?? name);
        // The innermost call runs first, building Rig, Hips and Spine under the villager; Head
        // sits at the end of that chain, 1.7 units above the villager's position.
        Obj("Head", Obj("Spine", Obj("Hips", Obj("Rig", go.transform).transform).transform).transform, position + Vector3.up * 1.7f);
        // Gaze lies one unit along world forward from the head's height.
        Obj("Gaze", go.transform, position + Vector3.up * 1.7f + Vector3.forward);
        var npc = go.AddComponent<T>();
        npc.alreadySpawned = spawned;
        npc.buildingsWanted = new List<Buildable.Role>();
        return npc;
    }
}
