/*
 * Keeps one persistent component that starts the rail SDK, pumps its events, finalizes it and
 * forwards stats and achievements to it. Awake claims the static instance and runs the SDK's
 * restart check and initialization once per session. It quits the app if either fails, and Update
 * and OnDestroy act only when initialization succeeded. SetStat and SetAchievement create their
 * player handles on first use and drop them on error so the next call recreates them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Model.Entity;
using rail;

[DisallowMultipleComponent]
public class RailManager : MonoBehaviour
{
    static RailManager instance_;

    /// <summary>
    /// Creating a new object runs its Awake during AddComponent, which registers it as instance_.
    /// </summary>
    static RailManager Instance
    {
        get
        {
            if (instance_ == null)
            {
                return new GameObject("RailManager").AddComponent<RailManager>();
            }
            return instance_;
        }
    }

    /// <summary>
    /// Set after the first SyncAchievementToSteam pass so later calls return at once.
    /// </summary>
    private bool IsSyncAchievementToSteam = false;

    // cache whether we initialized properly.
    bool initialized_ = false;

    rail.IRailPlayerStats player_stats = null;
    rail.IRailPlayerAchievement player_achv = null;
    /// 
    /// Whether we initialized properly.
    /// 

    public static bool Initialized
    {
        get
        {
            return Instance.initialized_;
        }
    }

    void Awake()
    {
        if (instance_ != null)
        {
            Destroy(gameObject);
            return;
        }
        instance_ = this;

        // The static flag survives scene loads, so a component made after the first was destroyed
        // does not initialize again and keeps initialized_ false.
        if (ever_initialize_)
        {
            Debug.LogError("Tried to Initialize the RailSDK twice in one session!");
            return;
        }

        DontDestroyOnLoad(gameObject);

        RailGameID game_id = new RailGameID(2000976);
        string[] argv = new string[] { "" };
        // When the SDK asks for a restart, this process quits instead of continuing.
        if (rail_api.RailNeedRestartAppForCheckingEnvironment(game_id, (uint)argv.Length, argv))
        {
            // if app was restarted we quit now
            Debug.LogError("RailNeedRestartAppForCheckingEnvironment return true!");
            Application.Quit();
            return;
        }

        initialized_ = rail_api.RailInitialize();
        if (!initialized_)
        {
            Debug.LogError("tencent api 初始失败!");
            Application.Quit();
            return;
        }
        Debug.Log("tencent api 初始化成功");

        ever_initialize_ = true;
    }
    
    private static bool ever_initialize_ = false;
    /// <summary>
    /// Re-claims the slot when instance_ was cleared while this object still exists.
    /// </summary>
    void OnEnable()
    {
        if (instance_ == null)
        {
            instance_ = this;
        }
    }

    void OnDestroy()
    {
        // Only the registered instance finalizes the SDK; destroyed duplicates leave it running.
        if (instance_ != this)
        {
            return;
        }

        instance_ = null;

        if (!initialized_)
        {
            return;
        }

        rail_api.RailFinalize();
    }

    void Update()
    {
        if (!initialized_)
        {
            return;
        }
        rail_api.RailFireEvents();
    }

    public void SetStat(string name, int val)
    {
        try
        {
            // The handle is built on first use for the current player's ID; the catch resets it to
            // null so a failing handle is rebuilt on the next call.
            if (player_stats == null)
            {
                rail.RailID player_id = rail.rail_api.RailFactory().RailPlayer().GetRailID();
                player_stats = rail.rail_api.RailFactory().RailStatisticHelper().CreatePlayerStats(player_id);
           
            }
            player_stats.SetStatValue(name, val);
            player_stats.AsyncStoreStats("");
        }
        catch (Exception ex)
        {
            player_stats = null;
            Debug.LogError("tencent api Set Stat error :" + ex.StackTrace);
        }
    }


    public void SetAchievement(string name)
    {
        try
        {
            if (player_achv == null)
            {
                rail.RailID player_id = rail.rail_api.RailFactory().RailPlayer().GetRailID();
                rail.IRailAchievementHelper achv_helper = rail.rail_api.RailFactory().RailAchievementHelper();
                player_achv = achv_helper.CreatePlayerAchievement(player_id);

            }
            player_achv.MakeAchievement(name);
            player_achv.AsyncStoreAchievement("");
        }
        catch (Exception ex)
        {
            player_achv = null;
            Debug.LogError("tencent api Set Achievement error :" + ex.StackTrace);
        }
    }

    public void SyncAchievementToSteam()
    {
        if (IsSyncAchievementToSteam) return;
        List<Assets.Scripts.Model.InstanceModel.IMAchievement> list = Assets.Scripts.Model.Logic.LAchievement.AchievementList();
        Assets.Scripts.Model.Logic.LBase.ListAll<Assets.Scripts.Model.Entity.EAchievement>();
        // Each finished achievement is reported by the name "ACHIEVEMENT_" plus its ID, e.g. ID 5
        // becomes ACHIEVEMENT_5.
        foreach (var item in list)
        {
            if (item.IsFinished)
            {
                SetAchievement("ACHIEVEMENT_" + item.ID);
            }
        }
        IsSyncAchievementToSteam = true;
    }
}
