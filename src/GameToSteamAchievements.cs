/*
 * Mirrors achievements that are finished in the game's own data into Steam and logs Steam's
 * replies. Awake publishes the component as Instance. OnEnable, only when SteamManager reports
 * Steam initialized, records the app ID and registers three Steam callbacks. Update then calls
 * SyncAchievementToSteam every frame, but a flag lets the sync do its work only once per
 * component: it sets each finished achievement and asks Steam to store stats. The callbacks only
 * write to the log, and they drop events whose game ID differs from the recorded app ID.
 */
using System.Collections.Generic;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using Steamworks;
using UnityEngine;

class GameToSteamAchievements : MonoBehaviour
{
    /// <summary>
    /// Every callback handler compares an event's m_nGameID with this value to filter out events
    /// for other games.
    /// </summary>
    CGameID m_GameID;
    /// <summary>
    /// These fields keep the Callback objects referenced for as long as the component lives.
    /// </summary>
    protected Callback<UserStatsReceived_t> m_UserStatsReceived;
    protected Callback<UserStatsStored_t> m_UserStatsStored;
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    bool m_bRequestedStats;

    static GameToSteamAchievements s_instance;

    /// <summary>
    /// Holds whichever instance ran Awake last, and is null until one has.
    /// </summary>
    public static GameToSteamAchievements Instance
    {
        get
        {
            return s_instance;
        }
    }

    void Awake()
    {
        s_instance = this;
    }

    void OnEnable()
    {
        if (!SteamManager.Initialized)
            return;

        m_GameID = new CGameID(SteamUtils.GetAppID());

        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
    }

    void Update()
    {
        // SyncAchievementToSteam calls SteamUserStats, so Update does nothing until Steam is
        // initialized.
        if (!SteamManager.Initialized)
        {
            return;
        }

        SyncAchievementToSteam();
    }

    /// <summary>
    /// Set only after StoreStats has been requested and never cleared here, so every later call on
    /// this instance returns at once.
    /// </summary>
    bool IsSyncAchievementToSteam;

    public void SyncAchievementToSteam()
    {
        if (IsSyncAchievementToSteam)
        {
            return;
        }
        List<IMAchievement> achivementList = LAchievement.AchievementList();
        LBase.ListAll<EAchievement>();
        for (int i = 0; i < achivementList.Count; i++)
        {
            if (achivementList[i].IsFinished)
            {
                // The Steam API name is the prefix plus the ID, so ID 12 becomes "ACHIEVEMENT_12".
                // Unfinished achievements are left untouched, not cleared.
                SteamUserStats.SetAchievement("ACHIEVEMENT_"+ achivementList[i].ID);
            }
        }
        // The upload is asynchronous, and its outcome arrives in OnUserStatsStored.
        SteamUserStats.StoreStats();
        IsSyncAchievementToSteam = true;
    }

    void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
            return;

        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");
            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    void OnUserStatsStored(UserStatsStored_t pCallback)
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
                Debug.Log("StoreStats - some failed to validate");
            }
            else
            {
                Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // A zero maximum marks a full unlock. Otherwise the event reports progress toward the
            // maximum.
            if (0 == pCallback.m_nMaxProgress)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");

            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName +
                    "' progress callback, (" + pCallback.m_nCurProgress + "," +
                    pCallback.m_nMaxProgress + ")");
            }
        }
    }
}
