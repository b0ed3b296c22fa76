/*
 * Event precondition check: passes only when the current player's prop list holds the prop given
 * by the event's first parameter with a positive count.
 */
using Assets.Scripts.Model.InstanceModel;
using System.Linq;

namespace Assets.Scripts.Model.Logic.Event
{
    public class EventCheck
    {
        public static bool DeductionProps(OneEvent oneEvent)
        {
            // Takes the first entry with that PropID; no entry, or Num of zero or less, fails.
            // Only reads the count; nothing is deducted here.
            IMRoleProps findProps = LPlayerStatus.FindPlayerStatus(LPlayerStatus.CurrentPlayer).PropsList.FirstOrDefault(c => c.PropID == oneEvent.GetParamsValue<int>(0));
            if (findProps == null || findProps.Num <= 0)
            {
                return false;
            }
            return true;
        }
    }
}
