using Steamworks;
using UnityEngine;

/// <summary>
/// Connects the static gameplay counters to Steam stats and achievements. Nothing is evaluated or
/// written until Steam has returned this user's stats.
/// </summary>
class SteamStatsAndAchievements : MonoBehaviour
{
    /// <summary>
    /// Each entry's enum member name is sent to Steam as the achievement API name through ToString,
    /// so member names must match the registered names. These display strings are replaced by
    /// Steam's once stats arrive.
    /// </summary>
    private Achievement_t[] m_Achievements = {
		new Achievement_t(Achievement.ACH_DELIVER_ONE_PACK, "Winner", ""),
		new Achievement_t(Achievement.ACH_CRUSH_ONE_PACK, "Destroyer", ""),
		new Achievement_t(Achievement.ACH_EARN_100_MONEY, "3 Handred Backs", ""),
        new Achievement_t(Achievement.ACH_EARN_1000_MONEY, "OHH MYY", ""),
        new Achievement_t(Achievement.ACH_UNLOCK_ONE_DRONE, "New One", ""),
        new Achievement_t(Achievement.ACH_UNLOCK_ALL_DRONE, "U DID THIS", ""),
        new Achievement_t(Achievement.ACH_UNLOCK_WINTER, "Cold", ""),
        new Achievement_t(Achievement.ACH_UNLOCK_DESERT, "Hot", ""),
        new Achievement_t(Achievement.ACH_UPGRADE_DRON, "Upgrader", ""),
        new Achievement_t(Achievement.ACH_ALL_IN_ONE, "Dungeon Master", ""),
    };

    /// <summary>
    /// The numeric values never reach Steam; only the member names are used as keys.
    /// </summary>
    private enum Achievement : int
    {
        ACH_DELIVER_ONE_PACK = 0,
        ACH_CRUSH_ONE_PACK = 1,
        ACH_EARN_100_MONEY = 2,
        ACH_EARN_1000_MONEY = 3,
        ACH_UNLOCK_ONE_DRONE = 4,
        ACH_UNLOCK_ALL_DRONE = 5,
        ACH_UNLOCK_WINTER = 6,
        ACH_UNLOCK_DESERT = 7,
        ACH_UPGRADE_DRON = 8,
        ACH_ALL_IN_ONE = 9
    };

    private class Achievement_t
    {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
        /// </summary>
        /// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }

    // Our GameID
    private CGameID m_GameID;

    // Did we get the stats from Steam?
    private bool m_bRequestedStats;
    /// <summary>
    /// Set only by a successful stats callback for this game, and it gates all achievement checks
    /// and stat writes in Update.
    /// </summary>
    private bool m_bStatsValid;

    // Should we store stats this frame?
    private bool m_bStoreStats;

    // Current Level
    private float m_flGameFeetTraveled;
    private float m_ulTickCountGameStart;
    private double m_flGameDurationSeconds;

    /// <summary>
    /// Gameplay code changes these directly. A successful stats callback overwrites them with
    /// Steam's stored values, replacing any counts gathered before it arrived.
    /// </summary>
    public static int s_DeliveredPacks = 0;
    public static int s_CrushedPacks = 0;
    public static int s_EarnedMoney = 0;
    public static int s_DroneUnlocked = 0;
    public static int s_WinterMapUnlocked = 0;
    public static int s_DeserdMapUnlocked = 0;
    public static int s_UpgradesCount = 0;

    // Persisted Stat details
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    private void OnEnable()
    {
        if (!SteamManager.Initialized) return;

        // Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());
        // The callback objects are held in fields so they stay registered while this component
        // lives.
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        // These need to be reset to get the stats upon an Assembly reload in the Editor.
        m_bRequestedStats = false;
        m_bStatsValid = false;
    }

    private void Update()
    {
        if (!SteamManager.Initialized)
            return;

        // Request user stats
        if (!m_bRequestedStats) {
            // Is Steam Loaded? if no, cant get stats, done
            if (!SteamManager.Initialized) { 
                m_bRequestedStats = true;
                return; 
            }
            // If yes, request our stats
            bool bSuccess = SteamUserStats.RequestCurrentStats();
            // This function should only return false if we weren't logged in, and we already checked that.
            // But handle it being false again anyway, just ask again later.
            m_bRequestedStats = bSuccess;
        }

        // Achievements are checked only after Steam's values have loaded, so they are never judged
        // against the default zero counters.
        if (!m_bStatsValid)
            return;


        foreach (var ach in m_Achievements)
        {
            // Entries already flagged, whether locally or by Steam on load, are skipped, so
            // SetAchievement is called only for unflagged ones.
            if (ach.m_bAchieved) continue;
            switch (ach.m_eAchievementID)
            {
                case Achievement.ACH_DELIVER_ONE_PACK:
                    if (s_DeliveredPacks > 0) UnlockAchievement(ach);
                    break;
                case Achievement.ACH_CRUSH_ONE_PACK:
                    if (s_CrushedPacks > 0) UnlockAchievement(ach);
                    break;
                case Achievement.ACH_EARN_100_MONEY:
                    // Both money thresholds use the same running total. For example, 1000 earned
                    // satisfies both checks in the same frame.
                    if (s_EarnedMoney >= 100) UnlockAchievement(ach);
                    break;
                case Achievement.ACH_EARN_1000_MONEY:
                    if (s_EarnedMoney >= 1000) UnlockAchievement(ach);
                    break;
                case Achievement.ACH_UNLOCK_ONE_DRONE:
                    if (s_DroneUnlocked > 0) UnlockAchievement(ach);
                    break;
                case Achievement.ACH_UNLOCK_ALL_DRONE:
                    if (s_DroneUnlocked > 4) UnlockAchievement(ach);
                    break;
                case Achievement.ACH_UNLOCK_WINTER:
                    if (s_WinterMapUnlocked > 0) UnlockAchievement(ach);
                    break;
                case Achievement.ACH_UNLOCK_DESERT:
                    if (s_DeserdMapUnlocked > 0) UnlockAchievement(ach);
                    break;
                case Achievement.ACH_UPGRADE_DRON:
                    if (s_UpgradesCount > 0) UnlockAchievement(ach);
                    break;
                case Achievement.ACH_ALL_IN_ONE:
                    if(s_DroneUnlocked > 4 && 
                        s_UpgradesCount > 0 && 
                        s_DeserdMapUnlocked > 0 && 
                        s_WinterMapUnlocked > 0) UnlockAchievement(ach);
                    break;
                default:
                    break;
            }
        }



        //Store stats in the Steam database if necessary
        if (m_bStoreStats)
        {
            // Stats are pushed only on a frame after an unlock has set m_bStoreStats. All counters
            // are written together and then committed with one StoreStats call.
            SteamUserStats.SetStat("DeliveredPacks", s_DeliveredPacks);
            SteamUserStats.SetStat("CrushedPacks", s_CrushedPacks);
            SteamUserStats.SetStat("EarnedMoney", s_EarnedMoney);
            SteamUserStats.SetStat("UnlockedDrone", s_DroneUnlocked);
            SteamUserStats.SetStat("UnlockedMapWinter", s_WinterMapUnlocked);
            SteamUserStats.SetStat("UnlockedMapDesert", s_DeserdMapUnlocked);
            SteamUserStats.SetStat("UpgradesCount", s_UpgradesCount);


            bool bSuccess = SteamUserStats.StoreStats();
            // If this failed, we never sent anything to the server, try
            // again later.
            m_bStoreStats = !bSuccess;
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: Accumulate distance traveled
    //-----------------------------------------------------------------------------
    public void AddDistanceTraveled(float flDistance)
    {
        m_flGameFeetTraveled += flDistance;
    }

    //-----------------------------------------------------------------------------
    // Purpose: Update the data to Steam
    //-----------------------------------------------------------------------------
    private void UnlockAchievement(Achievement_t achievement)
    {
        // The entry is flagged before calling Steam, so Update does not try it again even if
        // SetAchievement returns false.
        achievement.m_bAchieved = true;

        // mark it down
        Debug.Log(achievement.m_strName + SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString()));

        // Store stats end of frame
        m_bStoreStats = true;
    }

    //-----------------------------------------------------------------------------
    // Purpose: We have stats data from Steam. It is authoritative, so update
    //			our data with those results now.
    //-----------------------------------------------------------------------------
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized) return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                // Set before reading values. The synthetic callback in OnUserStatsStored reuses
                // this path to re-read everything.
                m_bStatsValid = true;
                // load achievements
                foreach (var ach in m_Achievements)
                {
                    // This writes straight into the entry's flag, so achievements already earned
                    // on Steam are not unlocked again.
                    bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (ret)
                    {
                        // Steam's display name and description replace the ones passed to the
                        // constructor.
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }

                //Load stats
                SteamUserStats.GetStat("DeliveredPacks", out s_DeliveredPacks);
                // These overwrite the static counters with Steam's values.
                SteamUserStats.GetStat("CrushedPacks", out s_CrushedPacks);
                SteamUserStats.GetStat("EarnedMoney", out s_EarnedMoney);
                SteamUserStats.GetStat("UnlockedDrone", out s_DroneUnlocked);
                SteamUserStats.GetStat("UnlockedMapWinter", out s_WinterMapUnlocked);
                SteamUserStats.GetStat("UnlockedMapDesert", out s_DeserdMapUnlocked);
                SteamUserStats.GetStat("UpgradesCount", out s_UpgradesCount);


            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: Our stats data was stored!
    //-----------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                // The synthetic callback carries OK and this game's ID, so it passes both checks
                // in OnUserStatsReceived and reloads local values from Steam.
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                OnUserStatsReceived(callback);
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // Purpose: An achievement was stored
    //-----------------------------------------------------------------------------
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A max progress of 0 means a full unlock rather than a progress notification.
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }
}
