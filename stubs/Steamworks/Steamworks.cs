// Stand-in for the Steam platform services (Steamworks.NET and its SteamManager sample, not available here): achievements kept in memory.
using System;
using System.Collections.Generic;

public class SteamManager : UnityEngine.MonoBehaviour
{
    // Host switch: false makes Steam look absent (not initialized).
    public static bool available = true;

    public static bool Initialized => available;
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly List<string> pending = new List<string>();
        static readonly List<string> stored = new List<string>();

        // Host hook: called with each achievement id when StoreStats stores it for the first time.
        public static Action<string> OnStored;

        public static IReadOnlyCollection<string> Stored => stored.AsReadOnly();

        // Like Steam: an achievement set locally counts as achieved before it is stored.
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = stored.Contains(pchName) || pending.Contains(pchName);
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!pending.Contains(pchName)) pending.Add(pchName);
            return true;
        }

        public static bool StoreStats()
        {
            var now = pending.ToArray();
            pending.Clear();
            foreach (var id in now)
            {
                if (stored.Contains(id)) continue;
                stored.Add(id);
                OnStored?.Invoke(id);
            }
            return true;
        }

        public static void Reset()
        {
            pending.Clear();
            stored.Clear();
        }
    }
}
