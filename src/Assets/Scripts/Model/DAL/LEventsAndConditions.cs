/*
 * Deletes the stored conditions or events that belong to one owner. LObjectIndex lists the
 * matching entities, their IDs are gathered, and LBase.DeleteAll deletes them. There are two
 * parallel classes: one keyed by ModelType for entities in general and one keyed by GateModelType
 * for gate entities.
 */
using System;
using System.Linq;
using Assets.Scripts.Model.DAL;
using Random = UnityEngine.Random;
using Assets.Scripts.Model.Entity;
using Assets.Scripts.Model.Logic;
using Assets.Scripts.Model.InstanceModel;

namespace Assets.Scripts.Model.DAL
{
    public class LEventsAndConditons
    {
        public static void DeleteConditons(ModelType modeType, int ownerID)
        {
            // ToList finishes the index query before DeleteAll runs, so no rows are removed while
            // they are still being enumerated.
            LBase.DeleteAll<EGameCondition>(LObjectIndex.ListGameConditionByTypeAndOwnerID(modeType, ownerID).Select(c => c.ID).ToList());
        }

        public static void DeleteEvents(ModelType modeType, int ownerID)
        {
            LBase.DeleteAll<EGameEvent>(LObjectIndex.ListGameEventByTypeAndOwnerID(modeType, ownerID).Select(c => c.ID).ToList());
        }
    }
    public class LGateEventsAndConditons
    {
        public static void DeleteConditons(GateModelType modeType, int ownerID)
        {
            // This works like the ModelType version but uses the gate condition index and the gate
            // entity type.
            LBase.DeleteAll<EGateGameCondition>(LObjectIndex.ListGateGameConditionByTypeAndOwnerID(modeType, ownerID).Select(c => c.ID).ToList());
        }

        public static void DeleteEvents(GateModelType modeType, int ownerID)
        {
            LBase.DeleteAll<EGateGameEvent>(LObjectIndex.ListGateGameEventByTypeAndOwnerID(modeType, ownerID).Select(c => c.ID).ToList());
        }
    }
}
