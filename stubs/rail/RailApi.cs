// Stand-in for a platform SDK, namespace rail (not available): initialises at once; player stats and achievements kept in memory.
using System.Collections.Generic;

namespace rail
{
    public enum RailResult
    {
        kSuccess = 0,
        kFailure = 1
    }

    public class RailGameID
    {
        public ulong id_;

        public RailGameID() { }

        public RailGameID(ulong id)
        {
            id_ = id;
        }
    }

    public class RailID
    {
        public ulong id_;

        public RailID() { }

        public RailID(ulong id)
        {
            id_ = id;
        }
    }

    public interface IRailPlayer
    {
        RailID GetRailID();
    }

    public interface IRailPlayerStats
    {
        RailResult SetStatValue(string name, int data);

        RailResult GetStatValue(string name, out int data);

        RailResult AsyncStoreStats(string user_data);
    }

    public interface IRailStatisticHelper
    {
        IRailPlayerStats CreatePlayerStats(RailID player);
    }

    public interface IRailPlayerAchievement
    {
        RailResult MakeAchievement(string name);

        RailResult HasAchieved(string name, out bool achieved);

        RailResult AsyncStoreAchievement(string user_data);
    }

    public interface IRailAchievementHelper
    {
        IRailPlayerAchievement CreatePlayerAchievement(RailID player);
    }

    public interface IRailFactory
    {
        IRailPlayer RailPlayer();

        IRailStatisticHelper RailStatisticHelper();

        IRailAchievementHelper RailAchievementHelper();
    }

    public class rail_api
    {
        private static readonly IRailFactory factory = new MemoryFactory();

        public static bool RailNeedRestartAppForCheckingEnvironment(RailGameID game_id, uint argc, string[] argv)
        {
            return false;
        }

        public static bool RailInitialize()
        {
            return true;
        }

        public static void RailFinalize() { }

        public static void RailFireEvents() { }

        public static IRailFactory RailFactory()
        {
            return factory;
        }

        /// <summary>One local player whose stats and achievements live in memory for the session.</summary>
        private sealed class MemoryFactory : IRailFactory, IRailPlayer, IRailStatisticHelper, IRailAchievementHelper, IRailPlayerStats, IRailPlayerAchievement
        {
            private readonly RailID player = new RailID(1);
            private readonly Dictionary<string, int> stats = new Dictionary<string, int>();
            private readonly HashSet<string> achievements = new HashSet<string>();

            public IRailPlayer RailPlayer() { return this; }

            public IRailStatisticHelper RailStatisticHelper() { return this; }

            public IRailAchievementHelper RailAchievementHelper() { return this; }

            public RailID GetRailID() { return player; }

            public IRailPlayerStats CreatePlayerStats(RailID id) { return this; }

            public IRailPlayerAchievement CreatePlayerAchievement(RailID id) { return this; }

            public RailResult SetStatValue(string name, int data)
            {
                stats[name] = data;
                return RailResult.kSuccess;
            }

            public RailResult GetStatValue(string name, out int data)
            {
                return stats.TryGetValue(name, out data) ? RailResult.kSuccess : RailResult.kFailure;
            }

            public RailResult AsyncStoreStats(string user_data) { return RailResult.kSuccess; }

            public RailResult MakeAchievement(string name)
            {
                achievements.Add(name);
                return RailResult.kSuccess;
            }

            public RailResult HasAchieved(string name, out bool achieved)
            {
                achieved = achievements.Contains(name);
                return RailResult.kSuccess;
            }

            public RailResult AsyncStoreAchievement(string user_data) { return RailResult.kSuccess; }
        }
    }
}
