/*
 * Keeps lazily built, in-memory lookup tables over the rows that LBase.ListAll returns for each
 * entity type, so callers can fetch rows by one or more field values without scanning a whole
 * table each time. Each public Get/List method names its fields and hands them to GetObjectBy,
 * which builds an index for that type and field set on first use and answers from it afterwards.
 * All indexes live in the static objectIndex and are shared until ClearIndex or ClearAll drops
 * them. Both InitAllIndex forms call the lookups with throwaway arguments so the indexes exist
 * before gameplay needs them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.Entity;
using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    public class LObjectIndex
    {
        /// <summary>
        /// Guards only the synchronous InitAllIndex, and nothing in this class resets it, not even
        /// ClearAll.
        /// </summary>
        private static bool IsInit = false;
        /// <summary>
        /// The outer key is the type name plus a field label, such as ESkills_CharName. The inner
        /// key is the joined field values, each followed by an underscore, such as Hero_3_. Each
        /// value holds every matching row in LBase.ListAll order.
        /// </summary>
        private static Dictionary<string, Dictionary<string,List<object>>> objectIndex = new Dictionary<string, Dictionary<string, List<object>>>();
        #region 主动缓存，在InitAllIndex中初始化
        /// <summary>
        /// Keyed by RoleName.GetHashCode(). Only the synchronous InitAllIndex fills it, and
        /// ClearIndex and ClearAll leave it as it is.
        /// </summary>
        private static Dictionary<int, ESkillRelatedRole> relatedRolsDic = new Dictionary<int, ESkillRelatedRole>();
        #endregion

        /// <summary>
        /// The arguments don't matter, because GetObjectBy builds the whole index for a type and
        /// field set whatever key is asked. ListCharGroupEventByOwnerIDAndFrame is never warmed
        /// here. GetSkillByCharName needs no call of its own because it shares
        /// ListSkillByCharName's index.
        /// </summary>
        public static void InitAllIndex()
        {
            if(IsInit) return;
            // Set before building, so a later call, even after ClearAll, does nothing and cleared
            // indexes come back lazily on the next lookup instead.
            IsInit = true;
            GetRoleByRoleName("");

            GetGateObjectByNameAndType("",GateObjectType.None);
            GetGateObjectByName("");

            GetRoleBaseAttributeByRoleName("");

            GetSkillEndParamByRoleNameAndClipName("","");

            GetStatusFightAttributeByTypeAndOwnerID(ModelType.CharPartDeath,0);
            GetFightRoleAttributeByTypeAndOwnerID(ModelType.CharPartDeath,  0);

            GetCharActionModelByModelName("");
            GetSkillByCode(0);
            GetSkillByClipName("");
            GetSkillByCharNameCode("",0);
            GetDropModeByPropsID(0);

            ListDramaItemByDramaID(0);
            ListFBXEffectByCharName("");
            ListGameConditionByTypeAndOwnerID(ModelType.CharPartDeath,  0);
            ListGameEventByTypeAndOwnerID(ModelType.CharPartDeath,  0);
            ListGateGameConditionByTypeAndOwnerID(GateModelType.CharEnterFight,0); 
            ListGateGameEventByTypeAndOwnerID(GateModelType.CharEnterFight,  0); 
            ListRoleSkillCastInitByCharName("");
            ListGateObjByGateID(0);
            ListTaskExcuteByTaskID(0);
            ListGameObjectEventByObjectID(0); 
            ListRoleLevelByModelName("");
            ListCharActionByModelID(0);
            ListCharFightActionStepByModelID(0);
            ListGreetingByOwnerID(0);
            ListStoryEventByOwnerIDAndFrame(0,0);
            ListActionEventByOwnerIDAndFrame(0, 0);
            ListSkillByCharName("");
            ListDropModelByModelName("");
            ListStatusFuncByModelID(0);
            ListStatusEventByEventTypeAndOwnerId("",0);
            ListStatusEventByEventTypeAndOwnerIdAndLayer("",0,0);

            // When rows share a RoleName, or two names share a hash code, the first row in ListAll
            // order is kept and the later ones are skipped, so Add never throws.
            foreach (var iESkillRelatedRole in LBase.ListAll<ESkillRelatedRole>())
            {
                if(!relatedRolsDic.ContainsKey(iESkillRelatedRole.RoleName.GetHashCode()))
                {
                    relatedRolsDic.Add(iESkillRelatedRole.RoleName.GetHashCode(), iESkillRelatedRole);
                }
            }
        }

        /// <summary>
        /// Coroutine form of the warm-up for a loading screen. It builds the same 33 indexes, one
        /// per step, and waits 0.02 seconds after each. It neither checks nor sets IsInit and does
        /// not fill relatedRolsDic, so GetSkillRelatedRoleByRoleName returns null if only this form
        /// has run.
        /// </summary>
        public static IEnumerator InitAllIndex(Action<int> onProgress)
        {
            // Progress is step*100/total in integer division, so step 1 reports 3, step 16 reports
            // 48, and only step 33 reaches 100. onProgress is invoked without a null check.
            int total = 33;

            GetRoleByRoleName("");
            // WaitForSeconds runs on scaled game time, so with Time.timeScale at zero the
            // coroutine stalls here. The waits add at least 0.66 seconds in all.
            yield return new WaitForSeconds(0.02f);
            onProgress(1 * 100 / total);
            
            GetGateObjectByNameAndType("", GateObjectType.None);
            yield return new WaitForSeconds(0.02f);
            onProgress(2 * 100 / total);
            
            GetGateObjectByName("");

            yield return new WaitForSeconds(0.02f);
            onProgress(3 * 100 / total);
            
            GetRoleBaseAttributeByRoleName("");

            yield return new WaitForSeconds(0.02f);
            onProgress(4 * 100 / total);
            
            GetSkillEndParamByRoleNameAndClipName("", "");

            yield return new WaitForSeconds(0.02f);
            onProgress(5* 100 / total);
            
            GetStatusFightAttributeByTypeAndOwnerID(ModelType.CharPartDeath, 0);

            yield return new WaitForSeconds(0.02f);
            onProgress(6 * 100 / total);
            GetFightRoleAttributeByTypeAndOwnerID(ModelType.CharPartDeath, 0);

            yield return new WaitForSeconds(0.02f);
            onProgress(7 * 100 / total);
            GetCharActionModelByModelName("");
            
            yield return new WaitForSeconds(0.02f);
            onProgress(8 * 100 / total);
            GetSkillByCode(0);

            yield return new WaitForSeconds(0.02f);
            onProgress(9 * 100 / total);
            GetSkillByClipName("");
            
            yield return new WaitForSeconds(0.02f);
            onProgress(10 * 100 / total);
            GetSkillByCharNameCode("", 0);

            yield return new WaitForSeconds(0.02f);
            onProgress(11 * 100 / total);
            GetDropModeByPropsID(0);

            yield return new WaitForSeconds(0.02f);
            onProgress(12 * 100 / total);
            ListDramaItemByDramaID(0);

            yield return new WaitForSeconds(0.02f);
            onProgress(13 * 100 / total);
            ListFBXEffectByCharName("");

            yield return new WaitForSeconds(0.02f);
            onProgress(14 * 100 / total);
            ListGameConditionByTypeAndOwnerID(ModelType.CharPartDeath, 0);

            yield return new WaitForSeconds(0.02f);
            onProgress(15 * 100 / total);
            ListGameEventByTypeAndOwnerID(ModelType.CharPartDeath, 0);
            
            yield return new WaitForSeconds(0.02f);
            onProgress(16 * 100 / total);
            ListGateGameConditionByTypeAndOwnerID(GateModelType.CharEnterFight, 0);

            yield return new WaitForSeconds(0.02f);
            onProgress(17 * 100 / total);
            ListGateGameEventByTypeAndOwnerID(GateModelType.CharEnterFight, 0);

            yield return new WaitForSeconds(0.02f);
            onProgress(18 * 100 / total);
            ListRoleSkillCastInitByCharName("");

            yield return new WaitForSeconds(0.02f);
            onProgress(19 * 100 / total);
            ListGateObjByGateID(0);

            yield return new WaitForSeconds(0.02f);
            onProgress(20 * 100 / total);
            ListTaskExcuteByTaskID(0);

            yield return new WaitForSeconds(0.02f);
            onProgress(21 * 100 / total);
            ListGameObjectEventByObjectID(0);

            yield return new WaitForSeconds(0.02f);
            onProgress(22 * 100 / total);
            ListRoleLevelByModelName("");

            yield return new WaitForSeconds(0.02f);
            onProgress(23 * 100 / total);
            ListCharActionByModelID(0);

            yield return new WaitForSeconds(0.02f);
            onProgress(24 * 100 / total);
            ListCharFightActionStepByModelID(0);

            yield return new WaitForSeconds(0.02f);
            onProgress(25 * 100 / total);
            ListGreetingByOwnerID(0);

            yield return new WaitForSeconds(0.02f);
            onProgress(26 * 100 / total);
            ListStoryEventByOwnerIDAndFrame(0, 0);

            yield return new WaitForSeconds(0.02f);
            onProgress(27 * 100 / total);
            ListActionEventByOwnerIDAndFrame(0, 0);

            yield return new WaitForSeconds(0.02f);
            onProgress(28 * 100 / total);
            ListSkillByCharName("");

            yield return new WaitForSeconds(0.02f);
            onProgress(29 * 100 / total);
            ListDropModelByModelName("");

            yield return new WaitForSeconds(0.02f);
            onProgress(30 * 100 / total);
            ListStatusFuncByModelID(0);

            yield return new WaitForSeconds(0.02f);
            onProgress(31 * 100 / total);
            ListStatusEventByEventTypeAndOwnerId("", 0);

            yield return new WaitForSeconds(0.02f);
            onProgress(32 * 100 / total);
            ListStatusEventByEventTypeAndOwnerIdAndLayer("", 0, 0);

            yield return new WaitForSeconds(0.02f);
            onProgress(33 * 100 / total);
        }

        /// <summary>
        /// Index name is the type name plus byName. keys must match attrFunc in count and order,
        /// because both sides are joined the same way with a trailing underscore. For ESkills with
        /// CharName_Code and keys {Hero, 3}, the index is ESkills_CharName_Code and the bucket is
        /// Hero_3_. Values are compared as text, so (a_b, c) and (a, b_c) both become a_b_c_ and
        /// share a bucket.
        /// </summary>
        private static List<T> GetObjectBy<T>(string byName, string[] keys, params Func<T, object>[] attrFunc) where T : class
        {
            Type type = typeof(T);
            string name = type.Name + "_"+byName;
            // An index is registered empty here and filled only when it is found empty below.
            if(!objectIndex.ContainsKey(name))
            {
                objectIndex.Add(name, new Dictionary<string, List<object>>());
            }
            Dictionary<string,List<object>> dic = objectIndex[name];
            string key = "";
            for (int i = 0; i < keys.Length; i++)
            {
                key += keys[i] + "_";
            }

            // An empty inner dictionary means the index is not built yet, so the full table is
            // scanned and grouped here. If the table has no rows, it stays empty and this scan
            // repeats on every call.
            if (dic.Count == 0)
            {
                // Rows that are not of type T become null through the as cast. The key functions
                // then throw on them, and the catch below logs it.
                List<T> model = LBase.ListAll(type).Select(c=>c as T).ToList();
                List<KeyValuePair<string, T>> tmpList = new List<KeyValuePair<string, T>>();
                for (int i = 0; i < model.Count; i++)
                {
                    T one = model[i];
                    string tmpKey = "";
                    for (int j = 0; j < attrFunc.Length; j++)
                    {
                        // A key function that throws, for example because it calls ToString on a
                        // null field, is logged and its part is left out. That row then gets a
                        // shorter key and matches only a lookup whose own key equals that shorter
                        // string.
                        try
                        {
                            tmpKey += attrFunc[j](one).ToString() + "_";
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.Message+" "+e.StackTrace);
                        }
                    }
                    tmpList.Add(new KeyValuePair<string, T>(tmpKey, one));
                }

                // GroupBy keeps each group's rows in source order, so FirstOrDefault in the
                // single-row getters returns the earliest matching row. Keys are already distinct
                // after grouping, so Add cannot hit a duplicate.
                foreach (var grouping in tmpList.GroupBy(c => c.Key))
                {
                    dic.Add(grouping.Key,
                            grouping.Select(c => (object)c.Value).ToList());
                }
            }

            // An unknown key yields a fresh empty list, not null. The single-row getters turn that
            // into null through FirstOrDefault.
            if (!dic.ContainsKey(key))
            {
                return new List<T>();
            }
            
            // A new list is built on every call, so callers may change it without touching the
            // cached bucket. The row objects inside are the cached instances themselves.
            return dic[key].Select(c => c as T).ToList();
        }

        /// <summary>
        /// Drops every index for the given type, whatever its field labels, by matching the
        /// type-name prefix. The next lookup on that type rebuilds from LBase.ListAll.
        /// </summary>
        public static void ClearIndex(Type type)
        {
            // Keys are collected first because removing Dictionary entries while enumerating Keys
            // throws InvalidOperationException.
            List<string> removeKeys = new List<string>();
            foreach (var key in objectIndex.Keys)
            {
                if(key.StartsWith(type.Name+"_"))
                {
                    removeKeys.Add(key);
                }
            }

            for (int i = 0; i < removeKeys.Count; i++)
            {
                objectIndex.Remove(removeKeys[i]);
            }
        }

        /// <summary>
        /// Leaves IsInit and relatedRolsDic as they are, so the synchronous InitAllIndex will not
        /// rebuild. Each index comes back on the next lookup of its kind.
        /// </summary>
        public static void ClearAll()
        {
            objectIndex.Clear();
        }

        /// <summary>
        /// Returns null when no role has that name, and the first in table order when several do.
        /// </summary>
        public static ERole GetRoleByRoleName(string roleName)
        {
            return GetObjectBy<ERole>("RoleName", new[] {roleName},  c => c.RoleName).FirstOrDefault();
        }
        //用于缓存相关属性，Key为RoleName 的HashCode值
        public static ESkillRelatedRole GetSkillRelatedRoleByRoleName(string roleName)
        {
            // A null roleName throws NullReferenceException here. Before the synchronous
            // InitAllIndex has filled the dictionary, every name returns null.
            int hashCode = roleName.GetHashCode();
            if(!relatedRolsDic.ContainsKey(hashCode))
            {
                return null;
            }
            return relatedRolsDic[hashCode];
        }

        public static EGateObject GetGateObjectByNameAndType(string name, GateObjectType type)
        {
            // Both sides are compared as text, the argument through type.ToString() and each row's
            // Type field through its ToString. They must print the same way to match.
            return GetObjectBy<EGateObject>("Name_Type", new[] {name, type.ToString()}, c => c.Name, c => c.Type).FirstOrDefault();
        }

        public static EGateObject GetGateObjectByName(string name)
        {
            return GetObjectBy<EGateObject>("Name", new[] { name }, c => c.Name).FirstOrDefault();
        }

        public static ERoleBaseAttributeList GetRoleBaseAttributeByRoleName(string roleName)
        {
            return GetObjectBy<ERoleBaseAttributeList>("RoleName", new[] {roleName},  c => c.RoleName).FirstOrDefault();
        }

        public static ESkillEndParam GetSkillEndParamByRoleNameAndClipName(string roleName, string clipName)
        {
            // The roleName argument is matched against each row's CharName field.
            return GetObjectBy<ESkillEndParam>("RoleName_ClipName", new[] { roleName, clipName }, c => c.CharName, c => c.ClipName).FirstOrDefault();
        }

        public static EStatusFightAttribute GetStatusFightAttributeByTypeAndOwnerID(ModelType type, int ownerID)
        {
            // Shares its field label with GetFightRoleAttributeByTypeAndOwnerID but not its index,
            // because the index name also carries the entity type name.
            return GetObjectBy<EStatusFightAttribute>("Type_OwnerID", new[] {type.ToString(), ownerID.ToString()}, c => c.Type, c => c.OwnerID).FirstOrDefault();
        }

        public static EFightRoleAttribute GetFightRoleAttributeByTypeAndOwnerID(ModelType type, int ownerID)
        {
            return GetObjectBy<EFightRoleAttribute>("Type_OwnerID", new[] {type.ToString(), ownerID.ToString()}, c => c.Type, c => c.OwnerID).FirstOrDefault();
        }

        public static ECharActionModel GetCharActionModelByModelName(string modelName)
        {
            return GetObjectBy<ECharActionModel>("ModelName", new[] {modelName},  c => c.ModelName).FirstOrDefault();
        }

        public static ESkills GetSkillByCode(int code)
        {
            // Rows are keyed by the text of what GetSkillCode returns, which is compared with
            // code.ToString().
            return GetObjectBy<ESkills>("Code", new[] { code.ToString() }, c => c.GetSkillCode()).FirstOrDefault();
        }

        public static ESkills GetSkillByClipName(string clipName)
        {
            return GetObjectBy<ESkills>("ClipName", new[] { clipName }, c => c.ClipName).FirstOrDefault();
        }

        public static ESkills GetSkillByCharNameCode(string charName, int code)
        {
            return GetObjectBy<ESkills>("CharName_Code", new[] {charName, code.ToString()}, c => c.CharName, c => c.GetSkillCode()).FirstOrDefault();
        }

        /// <summary>
        /// Uses the same index name, ESkills_CharName, as ListSkillByCharName, so both read one
        /// cached index and return equal lists.
        /// </summary>
        public static List<ESkills> GetSkillByCharName(string charName)
        {
            return GetObjectBy<ESkills>("CharName", new[] { charName }, c => c.CharName);
        }

        public static EDropModel GetDropModeByPropsID(int propsID)
        {
            return GetObjectBy<EDropModel>("PropsID", new[] { propsID.ToString() }, c => c.PropsID).FirstOrDefault();
        }

        public static List<EDramaItem> ListDramaItemByDramaID(int dramaID)
        {
            return GetObjectBy<EDramaItem>("DramaID", new[] { dramaID.ToString() }, c => c.DramaID);
        }

        public static List<EFBX> ListFBXEffectByCharName(string charName)
        {
            // The charName argument is matched against each EFBX row's Name field. The CharName
            // label only names the cache entry.
            return GetObjectBy<EFBX>("CharName", new[] { charName }, c => c.Name);
        }

        public static List<EGameCondition> ListGameConditionByTypeAndOwnerID(ModelType type, int ownerID)
        {
            return GetObjectBy<EGameCondition>("ModelType_OwnerID", new[] { type.ToString(), ownerID.ToString() }, c => c.Type, c => c.OwnerID);
        }

        public static List<EGameEvent> ListGameEventByTypeAndOwnerID(ModelType type, int ownerID)
        {
            return GetObjectBy<EGameEvent>("ModelType_OwnerID", new[] { type.ToString(), ownerID.ToString() }, c => c.Type, c => c.OwnerID);
        }

        public static List<EGateGameCondition> ListGateGameConditionByTypeAndOwnerID(GateModelType type, int ownerID)
        {
            return GetObjectBy<EGateGameCondition>("ModelType_OwnerID", new[] { type.ToString(), ownerID.ToString() }, c => c.Type, c => c.OwnerID);
        }

        public static List<EGateGameEvent> ListGateGameEventByTypeAndOwnerID(GateModelType type, int ownerID)
        {
            return GetObjectBy<EGateGameEvent>("ModelType_OwnerID", new[] { type.ToString(), ownerID.ToString() }, c => c.Type, c => c.OwnerID);
        }

        public static List<ERoleSkillCastInit> ListRoleSkillCastInitByCharName(string charName)
        {
            return GetObjectBy<ERoleSkillCastInit>("RoleName", new[] { charName }, c => c.RoleName);
        }

        public static List<EGateObject> ListGateObjByGateID(int gateID)
        {
            return GetObjectBy<EGateObject>("GateID", new[] {gateID.ToString()},  c => c.GateID);
        }

        public static List<ETaskExcute> ListTaskExcuteByTaskID(int taskID)
        {
            return GetObjectBy<ETaskExcute>("TaskID", new[] { taskID.ToString() }, c => c.TaskID);
        }

        public static List<EGameObjectEvent> ListGameObjectEventByObjectID(int objectID)
        {
            return GetObjectBy<EGameObjectEvent>("ObjectID", new[] { objectID.ToString() }, c => c.ObjectID);
        }

        public static List<ERoleLevel> ListRoleLevelByModelName(string modelName)
        {
            return GetObjectBy<ERoleLevel>("ModelName", new[] { modelName }, c => c.ModelName);
        }

        public static List<ECharActionList> ListCharActionByModelID(int modelID)
        {
            // The modelID argument is compared with each row's ConfigID field.
            return GetObjectBy<ECharActionList>("ConfigID", new[] { modelID.ToString() }, c => c.ConfigID);
        }

        public static List<ECharFightActionStep> ListCharFightActionStepByModelID(int modelID)
        {
            return GetObjectBy<ECharFightActionStep>("ModelID", new[] { modelID.ToString() }, c => c.ModelID);
        }

        public static List<EGreeting> ListGreetingByOwnerID(int ownerID)
        {
            return GetObjectBy<EGreeting>("OwnerID", new[] { ownerID.ToString() }, c => c.OwnerID);
        }

        public static List<EStoryEvent> ListStoryEventByOwnerIDAndFrame(int ownerID, int frame)
        {
            return GetObjectBy<EStoryEvent>("OwnerID_Frame", new[] { ownerID.ToString(), frame.ToString() }, c => c.OwnerID, c => c.Frame);
        }

        /// <summary>
        /// Neither InitAllIndex form builds this index, so the first call pays for a full scan of
        /// ECharGroupEvent.
        /// </summary>
        public static List<ECharGroupEvent> ListCharGroupEventByOwnerIDAndFrame(int ownerID, int frame)
        {
            return GetObjectBy<ECharGroupEvent>("OwnerID_Frame", new[] { ownerID.ToString(), frame.ToString() }, c => c.OwnerID, c => c.Frame);
        }

        public static List<EActionEvent> ListActionEventByOwnerIDAndFrame(int ownerID, int frame)
        {
            return GetObjectBy<EActionEvent>("OwnerID_Frame", new[] { ownerID.ToString(), frame.ToString() }, c => c.OwnerID, c => c.Frame);
        }

        public static List<ESkills> ListSkillByCharName(string charName)
        {
            return GetObjectBy<ESkills>("CharName", new[] { charName }, c => c.CharName);
        }

        public static List<EDropModel> ListDropModelByModelName(string modelName)
        {
            return GetObjectBy<EDropModel>("ModelName", new[] { modelName }, c => c.ModelName);
        }

        public static List<EStatusFuncEvent> ListStatusFuncByModelID(int ownerID)
        {
            return GetObjectBy<EStatusFuncEvent>("OwnerID", new[] {ownerID.ToString()}, c => c.OwnerID);
        }

        public static List<EStatusEvent> ListStatusEventByEventTypeAndOwnerIdAndLayer(string type, int ownerID, int layerCount)
        {
            // layerCount is matched against each row's IndexID field. This index is kept apart
            // from the two-field EStatusEvent index below because the labels differ.
            return GetObjectBy<EStatusEvent>("Type_OwnerID_IndexID", new[] {type, ownerID.ToString(),layerCount.ToString()}, c => c.Type, c => c.OwnerID, c => c.IndexID);
        }

        public static List<EStatusEvent> ListStatusEventByEventTypeAndOwnerId(string type, int ownerID)
        {
            // type is used as given rather than through ToString, so it must equal the text of
            // each row's Type exactly, case included.
            return GetObjectBy<EStatusEvent>("Type_OwnerID", new[] { type, ownerID.ToString() }, c => c.Type, c => c.OwnerID);
        }
    }
}
