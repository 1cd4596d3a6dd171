// Stand-in for the GOG Galaxy platform service (GOG Galaxy SDK manager, not available here): achievements kept in memory.
using System;
using System.Collections.Generic;

public class GogGalaxyManager
{
    // Host switch: true when the run pretends GOG Galaxy is present.
    public static bool enabled;

    // Host hook: called with each achievement id when it is stored.
    public static Action<string> OnStored;

    static GogGalaxyManager instance;
    public static GogGalaxyManager Instance => instance ??= new GogGalaxyManager();

    readonly List<string> stored = new List<string>();

    public IReadOnlyCollection<string> Stored => stored.AsReadOnly();

    public static bool IsInitialized() => enabled;

    public bool GetAchievement(string id) => stored.Contains(id);

    public void SetAchievement(string id)
    {
        if (stored.Contains(id)) return;
        stored.Add(id);
        OnStored?.Invoke(id);
    }

    public static void Reset() => instance = null;
}
