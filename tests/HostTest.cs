using System;
using System.IO;
using UnityEngine;

// Base of the host-driven tests: the host's own start, a temporary save folder, and the printed lines.
public abstract class HostTest : IDisposable
{
    protected readonly StringWriter printed = new StringWriter();
    protected readonly string data = Directory.CreateTempSubdirectory("island").FullName;

    protected HostTest() { Host.output = printed; }

    protected void Boot(bool demo = false, bool convention = false, bool gog = false) { Host.Boot(data, demo, convention, gog); }
    protected void Do(params string[] commands) { foreach (var c in commands) Host.Execute(c); }
    protected string Out { get { return printed.ToString(); } }
    protected static Game Game { get { return global::Game.Instance; } }

    // Boots and plays a new game in slot 1, up to the island.
    protected void NewGame(bool demo = false) { Boot(demo); Do("wait 5", "click Play", "click Slot1", "wait 3"); }

    // Boots and loads slot 1 from a save made past the intro (setup may change it first): free play on the island.
    protected void Island(Action<GameState> setup = null, bool demo = false)
    {
        Boot(demo);
        Do("wait 5");
        Host.state.Reset();
        Host.state.stage = GameState.Stage.didIntro;
        setup?.Invoke(Host.state);
        Host.state.Save("slot1");
        Do("click Play", "click Slot1", "wait 3");
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(data, true);
    }
}
