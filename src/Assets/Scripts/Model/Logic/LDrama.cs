/*
 * Deletes a drama and everything it owns through LBase: the drama row, each of its drama items
 * with their own events and conditions, and then the drama's own events and conditions.
 */
using Assets.Scripts.Model.Entity;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public class LDrama
    {
        public static void DeleteDaramsObj(EDrama obj)
        {
            LBase.Delete<EDrama>(obj.ID);
            if (obj.DramaItems != null && obj.DramaItems.Count > 0)
            {
                foreach (var item in obj.DramaItems)
                {
                    DeleteDaramsItemObj(item);
                }
            }
            // Events and Conditions are read without a null check, so both must be non-null lists
            // here.
            LBase.DeleteAll<EGateGameEvent>(obj.Events.Select(c => c.ID).ToList());
            LBase.DeleteAll<EGateGameCondition>(obj.Conditions.Select(c => c.ID).ToList());
        }

        public static void DeleteDaramsItemObj(EDramaItem obj)
        {
            LBase.Delete<EDramaItem>(obj.ID);
            LBase.DeleteAll<EGateGameEvent>(obj.Events.Select(c => c.ID).ToList());
            LBase.DeleteAll<EGateGameCondition>(obj.Conditions.Select(c => c.ID).ToList());
        }
    }
}
