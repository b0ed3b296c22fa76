// Stand-in for a platform SDK wrapper, namespace Steamworks (not available): always initialised, stats and achievements kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultNoConnection = 3,
        k_EResultInvalidParam = 8
    }

    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }
    }

    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t nAppID)
        {
            m_GameID = nAppID.m_AppId;
        }

        public static explicit operator ulong(CGameID that)
        {
            return that.m_GameID;
        }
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
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    /// <summary>A registered handler for one callback struct; results are delivered during the call that causes them (handlers of destroyed objects are dropped).</summary>
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<Callback<T>> registered = new List<Callback<T>>();

        private readonly DispatchDelegate func;

        public Callback(DispatchDelegate func)
        {
            this.func = func;
            registered.Add(this);
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            return new Callback<T>(func);
        }

        internal static void Dispatch(T param)
        {
            foreach (Callback<T> callback in registered.ToArray())
            {
                UnityEngine.Object owner = callback.func.Target as UnityEngine.Object;
                if (!ReferenceEquals(owner, null) && owner == null)
                {
                    registered.Remove(callback);
                    continue;
                }
                callback.func(param);
            }
        }
    }

    public static class SteamUtils
    {
        internal const uint AppId = 100000;

        /// <summary>
        /// This always gives app 100000 here. The SDK returns the running game's app id.
        /// </summary>
        public static AppId_t GetAppID()
        {
            return new AppId_t(AppId);
        }
    }

    public static class SteamApps
    {
        /// <summary>The client language; "english" maps to the game's "en".</summary>
        public static string GetCurrentGameLanguage()
        {
            // This is fixed in this stub. The SDK returns the language the player chose for the
            // game.
            return "english";
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            // This is fixed here. The SDK returns the signed-in user's display name.
            return "Player";
        }
    }

    /// <summary>Stats and achievements in memory; StoreStats reports the stored results through the callbacks.</summary>
    public static class SteamUserStats
    {
        private static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
        private static readonly HashSet<string> achievements = new HashSet<string>();
        private static readonly List<string> unstoredAchievements = new List<string>();

        /// <summary>
        /// This always returns true here. The SDK returns false for an achievement name the game
        /// does not define, or before the stats are received.
        /// </summary>
        public static bool SetAchievement(string pchName)
        {
            if (achievements.Add(pchName))
            {
                unstoredAchievements.Add(pchName);
            }
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achievements.Contains(pchName);
            return true;
        }

        /// <summary>
        /// This accepts any name and always returns true. The SDK returns false for a stat the game
        /// does not define.
        /// </summary>
        public static bool SetStat(string pchName, int nData)
        {
            stats[pchName] = nData;
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            return stats.TryGetValue(pchName, out pData);
        }

        public static bool StoreStats()
        {
            ulong gameId = SteamUtils.AppId;
            string[] stored = unstoredAchievements.ToArray();
            unstoredAchievements.Clear();
            Callback<UserStatsStored_t>.Dispatch(new UserStatsStored_t { m_nGameID = gameId, m_eResult = EResult.k_EResultOK });
            foreach (string name in stored)
            {
                Callback<UserAchievementStored_t>.Dispatch(new UserAchievementStored_t { m_nGameID = gameId, m_rgchAchievementName = name });
            }
            return true;
        }
    }
}
