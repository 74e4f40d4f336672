using System;
using UnityEngine;
using Assets.Scripts.Serialization;
using Steamworks;


/// <summary>
/// Requests stats once Steam is up, unlocks achievements from the local win count, and stores stats
/// whenever the store flag is set.
/// </summary>
class SteamStatsAndAchievements : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Member names go to Steam through ToString as API names. Renaming one changes which
    /// achievement is read or set.
    /// </summary>
    enum Achievement : int {
        novicehajirhog
    };

    // Our GameID
    private CGameID m_GameID;

    // Did we get the stats from Steam?
    private bool m_bRequestedStats;
    private bool m_bStatsValid;
    // Should we bother to store stats as we quit?
    private bool m_bStoreStats;

    // Current Stat details

    private int m_nTotalNumWins;

    // Steam Callback registration handlers

    protected Callback<UserStatsReceived_t> m_UserStatsReceived;

    protected Callback<UserStatsStored_t> m_UserStatsStored;

    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    /// <summary>
    /// One entry per enum value. Name and description start empty and are filled when Steam returns
    /// stats.
    /// </summary>
    private Achievement_t[] m_Achievements = new Achievement_t[] {	new Achievement_t(Achievement.novicehajirhog, String.Empty, String.Empty),
		};

    // An incredibly simple class for managing our Achievements

    private class Achievement_t {
        public Achievement m_eAchievementID;
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        /// <summary>
        /// Creates an Achievement
        /// </summary>
        /// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
        /// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
        /// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
        public Achievement_t(Achievement achievementID, string name, string desc) {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }
    }

    /// <summary>
    /// Callbacks are registered only if Steam is initialized at enable time. The flags reset on
    /// each enable, so stats are requested again.
    /// </summary>
    private void OnEnable() {

        if (!SteamManager.Initialized)
            return;

        // Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());

        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

        m_bRequestedStats = false;
        m_bStatsValid = false;
    }

    private void Update() {
        if (!SteamManager.Initialized)
            return;

        if (!m_bRequestedStats) {
            // Is Steam Loaded? if no, can't get stats, done
            if (!SteamManager.Initialized) {
                m_bRequestedStats = true;
                return;
            }

            // If yes, request our stats
            bool bSuccess = SteamUserStats.RequestCurrentStats();
            // A false return leaves the flag unset, so the request is retried next frame.
            m_bRequestedStats = bSuccess;

			// This function should only return false if we weren't logged in, and we already checked that.
            // But handle it being false again anyway, just ask again later.
        }

        // Nothing is evaluated or stored until Steam has answered with this game's stats.
        if (!m_bStatsValid)
            return;

        // Evaluate achievements
        foreach (Achievement_t achievement in m_Achievements) {

            // Already achieved entries are skipped, so each unlock is sent once unless a reload
            // marks it unachieved.
            if (achievement.m_bAchieved)
                continue;

            switch (achievement.m_eAchievementID) {
                case Achievement.novicehajirhog:
                    // Any nonzero win count unlocks it.
                    if (m_nTotalNumWins != 0) {
                        UnlockAchievement(achievement);
                    }
                    break;
            }
        }

        //Store stats in the Steam database if necessary
        if (m_bStoreStats) {
            // already set any achievements in UnlockAchievement

            // set stats
            SteamUserStats.SetStat("annunaki_victories", m_nTotalNumWins);
            // Reads the value back from Steam right after setting it.
            SteamUserStats.GetStat("annunaki_victories", out m_nTotalNumWins);

            bool bSuccess = SteamUserStats.StoreStats();
            // The flag stays set on failure, so the store is retried next frame.
            m_bStoreStats = !bSuccess;
            // If this failed, we never sent anything to the server, try
            // again later.
        }
    }

    public void OnGameStateChange(EClientGameState eNewState) {
        // Changes arriving before stats are valid are dropped, wins included.
        if (!m_bStatsValid)
            return;

        // The active state changes nothing. Only a win or loss triggers a store, and only a win
        // adds to the count.
        if (eNewState == EClientGameState.k_EClientGameActive) {
        } else if ((eNewState == EClientGameState.k_EClientGameWinner) || (eNewState == EClientGameState.k_EClientGameLoser)) {
            if (eNewState == EClientGameState.k_EClientGameWinner) {
                m_nTotalNumWins++;
            }
            m_bStoreStats = true;
        }
    }

    //Unlock this achievement
    private void UnlockAchievement(Achievement_t achievement) {

        // Marked locally before sending, so it is not evaluated again this session.
        achievement.m_bAchieved = true;

        // mark it down
        SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());

        // Store stats end of frame
        m_bStoreStats = true;
    }

    //We have stats data from Steam. It is authoritative, so update
    //our data with those results now.
    private void OnUserStatsReceived(UserStatsReceived_t pCallback) {
        if (!SteamManager.Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID) {
            if (EResult.k_EResultOK == pCallback.m_eResult) {
                Debug.Log("Received stats and achievements from Steam\n");

                m_bStatsValid = true;

                // load achievements
                foreach (Achievement_t ach in m_Achievements) {
                    // The enum name must match the API name registered for the app.
                    bool ret = SteamUserStats.GetAchievement(ach.m_eAchievementID.ToString(), out ach.m_bAchieved);
                    if (ret) {
                        ach.m_strName = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "name");
                        ach.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(ach.m_eAchievementID.ToString(), "desc");
                    } else {
                        Debug.LogError("SteamUserStats.GetAchievement failed for Achievement " + ach.m_eAchievementID + "\nIs it registered in the Steam Partner site?");
                    }
                }

                //load stats 
                SteamUserStats.GetStat("annunaki_victories", out m_nTotalNumWins);
            } else {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //Our stats data was stored!
    private void OnUserStatsStored(UserStatsStored_t pCallback) {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID) {
            if (EResult.k_EResultOK == pCallback.m_eResult) {
                Debug.Log("StoreStats - success");
            } else if (EResult.k_EResultInvalidParam == pCallback.m_eResult) {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                Debug.Log("StoreStats - some failed to validate");
                // Fake up a callback here so that we re-load the values.
                UserStatsReceived_t callback = new UserStatsReceived_t();
                callback.m_eResult = EResult.k_EResultOK;
                callback.m_nGameID = (ulong)m_GameID;
                // Feeding the handler an OK result for this game reloads stats and achievements
                // from Steam's reverted values.
                OnUserStatsReceived(callback);
            } else {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //An achievement was stored
    private void OnAchievementStored(UserAchievementStored_t pCallback) {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID) {
            // A max progress of 0 means a full unlock; anything else is a progress report.
            if (0 == pCallback.m_nMaxProgress) {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            } else {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

    //Display the user's stats and achievements

    public void Render() {
        if (!SteamManager.Initialized) {
            GUILayout.Label("Steamworks not Initialized");
            return;
        }

        GUILayout.Space(10f);
        GUILayout.Label("NumWins: " + m_nTotalNumWins);

        // A 300-pixel-wide panel on the right edge, starting at x = 1620 on a 1920-wide screen.
        GUILayout.BeginArea(new Rect(Screen.width - 300, 0, 300, 800));
        foreach (Achievement_t ach in m_Achievements) {
            GUILayout.Label(ach.m_eAchievementID.ToString());
            GUILayout.Label(ach.m_strName + " - " + ach.m_strDescription);
            GUILayout.Label("Achieved: " + ach.m_bAchieved);
            GUILayout.Space(20);
        }

        // FOR TESTING ONLY: Reset stats and achievements button
        if (GUILayout.Button("RESET STATS AND ACHIEVEMENTS")) {
            // Clears everything on Steam, then re-requests it. Local values only change when the
            // received callback arrives.
            SteamUserStats.ResetAllStats(true);
            SteamUserStats.RequestCurrentStats();
            // The active state has no effect in OnGameStateChange.
            OnGameStateChange(EClientGameState.k_EClientGameActive);
        }
        GUILayout.EndArea();
    }
}
