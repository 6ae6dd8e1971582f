// Stand-in for the Steam client and the Steamworks.NET binding the stats script uses: SteamManager
// starts the client for the run and hands out its queued callbacks each frame; SteamUserStats keeps
// this user's stats and achievements in memory for the run. No server is reached.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public enum EResult { k_EResultOK = 1, k_EResultInvalidParam = 8 }

    public struct AppId_t
    {
        public uint m_AppId;
    }

    public struct CGameID
    {
        readonly ulong id;
        public CGameID(AppId_t app) { id = app.m_AppId; }
        public static explicit operator ulong(CGameID game) => game.id;
    }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress, m_nMaxProgress;
    }

    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        /// <summary>Registers the handler; a destroyed script's handler is no longer called.</summary>
        public static Callback<T> Create(DispatchDelegate func)
        {
            SteamUserStats.listeners.Add(result =>
            {
                if (result is T t && !(func.Target is UnityEngine.Object o && !o)) func(t);
            });
            return new Callback<T>();
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() => new AppId_t { m_AppId = SteamUserStats.AppId };
    }

    public static class SteamUserStats
    {
        internal const uint AppId = 4000;
        internal static readonly List<Action<object>> listeners = new List<Action<object>>();
        internal static readonly Queue<object> results = new Queue<object>();
        static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        static readonly HashSet<string> achieved = new HashSet<string>();
        static readonly List<string> unstored = new List<string>();

        internal static void Start()
        {
            listeners.Clear();
            results.Clear();
            stats.Clear();
            achieved.Clear();
            unstored.Clear();
        }

        internal static void Dispatch()
        {
            while (results.Count > 0)
            {
                object result = results.Dequeue();
                foreach (Action<object> listener in listeners.ToArray()) listener(result);
            }
        }

        public static bool RequestCurrentStats()
        {
            results.Enqueue(new UserStatsReceived_t { m_nGameID = AppId, m_eResult = EResult.k_EResultOK });
            return true;
        }

        /// <summary>
        /// GetStat reports success here even for a stat never set, giving 0; the Steamworks call
        /// returns false when the stat is unknown or stats have not been received.
        /// </summary>
        public static bool GetStat(string name, out int data) => stats.TryGetValue(name, out data) || true;
        public static bool SetStat(string name, int data)
        {
            stats[name] = data;
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = SteamUserStats.achieved.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            if (achieved.Add(name)) unstored.Add(name);
            return true;
        }

        public static bool StoreStats()
        {
            results.Enqueue(new UserStatsStored_t { m_nGameID = AppId, m_eResult = EResult.k_EResultOK });
            foreach (string name in unstored) results.Enqueue(new UserAchievementStored_t { m_nGameID = AppId, m_rgchAchievementName = name });
            unstored.Clear();
            return true;
        }

        /// <summary>
        /// Only the name key gives a value here, the achievement's API name itself; Steam returns
        /// the display name and other attributes configured for the app.
        /// </summary>
        public static string GetAchievementDisplayAttribute(string name, string key) => key == "name" ? name : "";
    }
}

/// <summary>Starts the stand-in Steam client on Awake, keeps it across scenes and runs its callbacks.</summary>
public class SteamManager : MonoBehaviour
{
    static SteamManager instance;
    public static bool Initialized { get; private set; }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        Initialized = true;
        Steamworks.SteamUserStats.Start();
        DontDestroyOnLoad(gameObject);
    }

    void Update() => Steamworks.SteamUserStats.Dispatch();

    void OnDestroy()
    {
        if (instance != this) return;
        instance = null;
        Initialized = false;
    }
}
