// The host's printing: what a player would see, one line each as it appears, and the `show`/`state` views.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Sets of windows, messages and captions remember what was already reported, so each line is
/// printed once when something appears or changes.
/// </summary>
public static class Printer
{
    private static bool attached;
    private static string scene;
    private static Window activeWindow;
    private static readonly HashSet<Window> open = new HashSet<Window>();
    private static readonly HashSet<Message> messages = new HashSet<Message>();
    private static readonly Dictionary<Caption, string> captions = new Dictionary<Caption, string>();

    /// <summary>
    /// Tracking is cleared on every Boot, but the end-of-frame handler is added only once. A second
    /// subscription would print every line twice.
    /// </summary>
    public static void Attach()
    {
        scene = null;
        activeWindow = null;
        open.Clear();
        messages.Clear();
        captions.Clear();
        if (attached) return;
        attached = true;
        Engine.Phase += p => { if (p == EnginePhase.EndOfFrame) Poll(); };
    }

    private static void Say(string line) { Host.output.WriteLine(line); }

    /// <summary>
    /// For example, "&lt;size=26&gt;&lt;color=green&gt;- Go\nnow&lt;/color&gt;&lt;/size&gt;"
    /// becomes "&gt; Go / now".
    /// </summary>
    public static string Plain(string text)
    {
        if (text == null) return "";
        text = text.Replace("<size=26><color=green>- ", "> ");
        return Regex.Replace(text, "<[^>]*>", "").Replace("\n", " / ");
    }

    private static void Poll()
    {
        string now = SceneManager.GetActiveScene().name;
        if (now != scene) { scene = now; Say("[scene] " + now); }
        var game = Game.Instance;
        // A window that closed prints [closed]; a destroyed one is dropped without a line. ToList
        // lets the set change during the loop.
        foreach (var w in open.ToList()) if (!w || !w.open) { open.Remove(w); if (w) Say("[closed] " + w.name); }
        // Newly open windows are recorded without a line; only the active window gets a [window]
        // line.
        foreach (var w in Object.FindObjectsOfType<Window>()) if (w.open) open.Add(w);
        if (game && game.activeWindow != activeWindow)
        {
            activeWindow = game.activeWindow;
            if (activeWindow) Say("[window] " + activeWindow.name);
        }
        foreach (var m in Object.FindObjectsOfType<Message>())
        {
            // Add returns false for a message already seen, so each message prints once in its
            // lifetime.
            if (!messages.Add(m)) continue;
            var parent = m.transform.parent ? m.transform.parent.gameObject : null;
            // The parent decides the label: the notifications container gives notification, the
            // messages container gives message, and anything else, or no Game, gives tooltip.
            string kind = game && parent == game.notificationsContainer ? "notification" : game && parent == game.messagesContainer ? "message" : "tooltip";
            Say("[" + kind + "] " + Plain(m.text));
        }
        // Destroyed messages are pruned so the set holds only live ones.
        messages.RemoveWhere(m => !m);
        foreach (var c in Object.FindObjectsOfType<Caption>())
        {
            string text = Plain(c.text) + (string.IsNullOrEmpty(c.hint) ? "" : " (" + Plain(c.hint) + ")");
            // A caption is printed again only when its text or hint changes.
            if (captions.TryGetValue(c, out var old) && old == text) continue;
            captions[c] = text;
            Say("[caption " + Speaker(c.position) + "] " + text);
        }
        foreach (var c in captions.Keys.Where(c => !c).ToList()) captions.Remove(c);
    }

    // The speaker is the talking object nearest to where the caption stands.
    private static string Speaker(Vector3 position)
    {
        var near = Object.FindObjectsOfType<Interactable>().OrderBy(i => Flat(i.transform.position - position)).FirstOrDefault();
        return near ? near.name : "?";
    }
    private static float Flat(Vector3 v) { v.y = 0; return v.magnitude; }

    public static void Show()
    {
        var game = Game.Instance;
        Say("scene: " + SceneManager.GetActiveScene().name);
        if (!game) return;
        var w = game.activeWindow;
        if (w)
        {
            Say("window: " + w.name);
            foreach (var t in w.GetComponentsInChildren<Text>())
                if (!string.IsNullOrEmpty(t.text)) Say("  " + (t.name == "Label" ? t.transform.parent.name : t.name) + ": " + Plain(t.text));
            // Sliders, toggles and dropdowns with their values (a dropdown: its chosen option's text).
            foreach (var s in w.GetComponentsInChildren<Selectable>())
            {
                // Buttons, and dropdowns with no options, give null and are not printed.
                string v = s is Slider sl ? sl.value.ToString(System.Globalization.CultureInfo.InvariantCulture) : s is Toggle tg ? (tg.isOn ? "on" : "off") : s is Dropdown d && d.options.Count > 0 ? d.options[d.value].text : null;
                if (v != null) Say("  " + s.name + ": " + v);
            }
        }
        var hud = game.hud;
        if (hud && hud.gameObject.activeInHierarchy && game.player)
        {
            var texts = hud.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)).Select(t => t.name + " " + Plain(t.text));
            Say("hud: " + string.Join(", ", texts));
        }
        // The caption text is the last one Poll printed, and empty for a caption not yet polled.
        foreach (var c in Object.FindObjectsOfType<Caption>()) Say("caption " + Speaker(c.position) + ": " + captions.GetValueOrDefault(c));
        foreach (var m in Object.FindObjectsOfType<Message>()) Say("message: " + Plain(m.text));
    }

    public static void State()
    {
        var s = Host.state;
        Say("stage: " + s.stage + ", map: " + s.map + ", day: " + s.dayProgression.ToString("0.000"));
        Say("level: " + s.level + ", xp: " + s.experience + ", skill points: " + s.skillPoints + ", skills: " + string.Join(" ", s.skills));
        // Equal items are counted together in order of first appearance, e.g. wood, rope, wood
        // gives "wood 2, rope 1".
        Say("inventory: " + string.Join(", ", s.inventory.GroupBy(i => i).Select(g => g.Key + " " + g.Count())));
        Say("quests: " + string.Join(", ", s.quests.Select(q => q.id + (q.completed ? " (completed)" : ""))));
        Say("camps: " + string.Join(", ", s.camps.Select(c => c.id + " " + c.buildings.Count + " buildings")));
        var player = Game.Instance ? Game.Instance.player : null;
        // The live position is used when a player exists; otherwise the saved position is shown.
        Say("player: " + (player ? player.transform.position : s.playerPosition));
    }
}
