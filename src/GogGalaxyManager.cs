/*
 * Keeps one persistent instance of this component: Awake keeps the first one across scene loads
 * and destroys any duplicate. The first Update then marks each finished achievement in Galaxy and
 * stores them, and later frames skip this.
 */
using System.Collections.Generic;
using Assets.Scripts.Model.InstanceModel;
using Assets.Scripts.Model.Logic;
using UnityEngine;

/// <summary>
/// Keeps the Galaxy SDK session for the whole game: Instance creates it on first use, and once it
/// runs the finished achievements are sent to Galaxy as "ACHIEVEMENT_" + ID.
/// </summary>
public class GogGalaxyManager : MonoBehaviour
{
    private static GogGalaxyManager instance;

    /// <summary>
    /// Set after the first sync, so it runs once per instance; an instance made after this one is
    /// destroyed syncs again.
    /// </summary>
    private bool isSyncAchievement = false;

    public static GogGalaxyManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject("GogGalaxyManager");
                // AddComponent runs Awake at once, which assigns instance and marks the object
                // persistent.
                instance = obj.AddComponent<GogGalaxyManager>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        SyncAchievementToGalaxy();
    }

    private void SyncAchievementToGalaxy()
    {
        if (isSyncAchievement)
        {
            return;
        }
        List<IMAchievement> list = LAchievement.AchievementList();
        foreach (IMAchievement item in list)
        {
            if (item.IsFinished)
            {
                Galaxy.Api.GalaxyInstance.Stats().SetAchievement("ACHIEVEMENT_" + item.ID);
            }
        }
        // Stores the marked achievements in one call after the loop, even when none are finished.
        Galaxy.Api.GalaxyInstance.Stats().StoreStatsAndAchievements();
        isSyncAchievement = true;
    }

    private void OnDestroy()
    {
        // This check keeps a destroyed duplicate from clearing the live instance.
        if (instance == this)
        {
            instance = null;
        }
    }
}
