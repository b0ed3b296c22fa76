using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class CombatExplore
    {
        readonly ITestOutputHelper m_Log;
        public CombatExplore(ITestOutputHelper log) { m_Log = log; }

        [Fact]
        public void Explore()
        {
            try { new CombatTests().ADartFliesToTheMonsterHitsAndStunsItThenTheStunWearsOff(); } catch (System.Exception e) { m_Log.WriteLine("dart: " + e); }
            try { new CombatTests().AttacksKillAMonsterThatAttacksBackAndItDropsAProp(); } catch (System.Exception e) { m_Log.WriteLine("kill: " + e.Message); }
            m_Log.WriteLine(string.Join("\n", CombatTests.Trace));
        }
    }
}
