/*
 * Routes achievement and stat calls to the SDK chosen by LConfig.PlatformName ("steam", "tencent"
 * or "gog"); any other name does nothing. Init must run before the setters on "tencent", because
 * it creates the RailManager they call. Each setter stores its change right away and logs any
 * exception with its stack trace.
 */
using Assets.Scripts.Model.Logic;
using Steamworks;
using UnityEngine;

public class PlatformSdk
{
    /// <summary>
    /// Set only by Init on the "tencent" path.
    /// </summary>
    private static RailManager tencentSDK;
    private static GameToSteamAchievements steamSDK;
    /// <summary>
    /// 初始化SDK
    /// </summary>
    public static void Init()
    {
        
        if (LConfig.PlatformName == "steam")
        {
            // The Steam host object is kept across scene loads, and the game language is taken
            // from Steam's current language.
            GameObject steam = new GameObject();
            steam.name = "Steamworks"; 
            steamSDK =steam.AddComponent<GameToSteamAchievements>();
            Object.DontDestroyOnLoad(steam);
            LGameSetting.SetPlatformLanguage(LLanguageInfo.SteamToGameLanguage(SteamApps.GetCurrentGameLanguage()));
        }
        else if (LConfig.PlatformName == "tencent")
        {
            GameObject tencent=new GameObject();
            tencentSDK = tencent.AddComponent<RailManager>();
        }
        else if (LConfig.PlatformName == "gog")
        {
            // The "gog" path only reaches GogGalaxyManager.Instance.
            var mybe=GogGalaxyManager.Instance.GetInstanceID();
        }
    }

    /// <summary>
    /// 设置平台已达成成就
    /// </summary>
    public static void SetAchievement(string name)
    {
        try
        {
            // Each call stores right after setting, so every change is saved at once.
            if (LConfig.PlatformName == "steam")
            {
                
                SteamUserStats.SetAchievement(name);
                SteamUserStats.StoreStats();
            }
            else if (LConfig.PlatformName == "tencent")
            {
                tencentSDK.SetAchievement(name);
            }
            else if (LConfig.PlatformName == "gog")
            {
                Galaxy.Api.GalaxyInstance.Stats().SetAchievement(name);
                Galaxy.Api.GalaxyInstance.Stats().StoreStatsAndAchievements();

            }
       }catch ( System.Exception error  )  
        { 
            Debug.Log("Set Achievement error :" + error.StackTrace );
        }
    }

    /// <summary>
    /// Values are whole numbers; on GOG they go through SetStatInt.
    /// </summary>
    public static void SetStat(string name,int val)
    {
        try
        {
            if (LConfig.PlatformName == "steam")
            {
                SteamUserStats.SetStat(name, val);
                SteamUserStats.StoreStats();
            }
            else if (LConfig.PlatformName == "tencent")
            {
                tencentSDK.SetStat(name,val);
            }
            else if (LConfig.PlatformName == "gog")
            {
                Galaxy.Api.GalaxyInstance.Stats().SetStatInt(name, val);
                Galaxy.Api.GalaxyInstance.Stats().StoreStatsAndAchievements();
            }
        }
        catch (System.Exception error)
        {
            Debug.Log("Set Stat error :" + error.StackTrace );
        }
    }
}
