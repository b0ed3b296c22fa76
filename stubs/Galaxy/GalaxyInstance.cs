// Stand-in for a platform SDK, namespace Galaxy.Api (not available): stats and achievements kept in memory.
using System.Collections.Generic;

namespace Galaxy.Api
{
    /// <summary>
    /// Stats() here always returns one shared in-memory object. The SDK's accessor instead needs
    /// the SDK to be initialised first.
    /// </summary>
    public static class GalaxyInstance
    {
        private static readonly IStats stats = new IStats();

        public static IStats Stats()
        {
            return stats;
        }
    }

    public class IStats
    {
        private readonly Dictionary<string, int> intStats = new Dictionary<string, int>();
        private readonly HashSet<string> achievements = new HashSet<string>();

        public virtual void SetAchievement(string name)
        {
            achievements.Add(name);
        }

        public virtual void SetStatInt(string name, int value)
        {
            intStats[name] = value;
        }

        /// <summary>
        /// This does nothing here. The SDK uploads the values and notifies its store listeners.
        /// </summary>
        public virtual void StoreStatsAndAchievements() { }
    }
}
