/*
 * Keeps every entity table in one in-memory cache, filled lazily from CSV files through DStorage.
 * Each read calls MakeSureToCache first. So a table is read from its file the first time its type
 * is asked for, and comes from memory after that. The static constructor preloads EConfig and
 * EGate, and LoadAllDataToCache warms the rest. SaveAll rewrites a table's file and then updates
 * or deletes the cached rows for the objects it was given. UnLoad drops a table, so the next read
 * loads it from disk again.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.Entity;
using Lemon.CacheDB;
using System;

namespace Assets.Scripts.Model.DAL
{
    public class DBase
    {
        /// <summary>
        /// Single cache shared by every static member here, holding one table per entity type.
        /// </summary>
        private static DB db = new DB("");

        /// <summary>
        /// Runs before the first use of any DBase member, so these two tables are in memory before
        /// any other table is read.
        /// </summary>
        static DBase()
        {
            MakeSureToCache(typeof(EConfig));
            MakeSureToCache(typeof(EGate));
        }

        /// <summary>
        /// Each call loads only the tables not yet cached, because MakeSureToCache skips types that
        /// already have a table; calling it again is cheap.
        /// </summary>
        public static void LoadAllDataToCache()
        {
            MakeSureToCache(typeof(EAchievement));
            MakeSureToCache(typeof(EAttackTypeBonus));
            MakeSureToCache(typeof(EAttributeDefind));
            MakeSureToCache(typeof(ECharActionList));
            MakeSureToCache(typeof(ECharActionModel));
            MakeSureToCache(typeof(ECharFightActionModel));
            MakeSureToCache(typeof(ECharFightActionStep));
            MakeSureToCache(typeof(ECharPart));
            MakeSureToCache(typeof(ECharPartEvent));
            MakeSureToCache(typeof(ECharStatusModel));
            MakeSureToCache(typeof(EDrama));
            MakeSureToCache(typeof(EDramaItem));
            MakeSureToCache(typeof(EDropModel));
            MakeSureToCache(typeof(EDropModelCfg));
            MakeSureToCache(typeof(EFBX));
            MakeSureToCache(typeof(EFightRoleAttribute));
            MakeSureToCache(typeof(EFunctionalEnhancement));
            MakeSureToCache(typeof(EGameCondition));
            MakeSureToCache(typeof(EGameEvent));
            MakeSureToCache(typeof(EGameObject));
            MakeSureToCache(typeof(EGameObjectEvent));
            MakeSureToCache(typeof(EGateGameCondition));
            MakeSureToCache(typeof(EGateGameEvent));
            MakeSureToCache(typeof(EGateObject));
            MakeSureToCache(typeof(ELanguageInfo));
            MakeSureToCache(typeof(ELicense));
            MakeSureToCache(typeof(EModelEvents));
            MakeSureToCache(typeof(EOtherGameEvent));
            MakeSureToCache(typeof(EPassiveSkills));
            MakeSureToCache(typeof(EProps));
            MakeSureToCache(typeof(EPropsFightAttribute));
            MakeSureToCache(typeof(ERole));
            MakeSureToCache(typeof(ERoleBaseAttributeList));
            MakeSureToCache(typeof(ERoleLevel));
            MakeSureToCache(typeof(ERoleSkillCast));
            MakeSureToCache(typeof(ERoleSkillCastInit));
            MakeSureToCache(typeof(ESkillEmphasis));
            MakeSureToCache(typeof(ESkillEndParam));
            MakeSureToCache(typeof(ESkillMastery));
            MakeSureToCache(typeof(ESkillRelatedRole));
            MakeSureToCache(typeof(ESkills));
            MakeSureToCache(typeof(EStatusAttributeScale));
            MakeSureToCache(typeof(EStatusEvent));
            MakeSureToCache(typeof(EStatusFightAttribute));
            MakeSureToCache(typeof(EStatusFuncEvent));
            MakeSureToCache(typeof(EStory));
            MakeSureToCache(typeof(EStoryEvent));
            MakeSureToCache(typeof(ETask));
            MakeSureToCache(typeof(ETaskExcute));
            MakeSureToCache(typeof(ETips));
            MakeSureToCache(typeof(EWeaponUpgrade));
        }

        /// <summary>
        /// Loads the type's table if needed, then looks the row up by id in the cached table.
        /// </summary>
        public static object Get(Type type, int id)
        {
            MakeSureToCache(type);
            return db.GetTable(type).Get(id);
        }

        public static IEnumerable<object> ListAllFromCache(Type type)
        {
            MakeSureToCache(type);
            return db.GetTable(type).GetAll();
        }

        /// <summary>
        /// Same as the untyped overload, but the cache returns the rows as T; T must implement
        /// IData.
        /// </summary>
        public static IEnumerable<T> ListAllFromCache<T>() where T : IData
        {
            MakeSureToCache(typeof(T));
            return db.GetTable(typeof(T)).GetAll<T>();
        }

        /// <summary>
        /// objlist is the full table written to the file; objs are the objects whose cached rows
        /// are refreshed, all deleted when isDelete is true or else inserted or replaced. When
        /// notWriteCol is null, IsChange is always left out, plus extra columns per type. For
        /// example, ERole also drops FightAttribute and LevelModelList. A list passed by the caller
        /// is used as is, with no IsChange added.
        /// </summary>
        public static void SaveAll(Type type, List<object> objlist, List<object> objs, bool isDelete, List<string> notWriteCol = null)
        {
            if(notWriteCol == null)
            {
                notWriteCol = new List<string>();
                notWriteCol.Add("IsChange");
                if (type == typeof(EModelEvents))
                {
                    notWriteCol.Add("Paramets");
                    notWriteCol.Add("ParamList");
                    notWriteCol.Add("ToWard");
                    notWriteCol.Add("RangeList");
                }
                else if (type == typeof(ETips))
                {
                    notWriteCol.Add("Conditions");
                    notWriteCol.Add("Events");
                }
                else if(type == typeof(ERole))
                {
                    notWriteCol.Add("FightAttribute");
                    notWriteCol.Add("LevelModelList");
                }
                else if (type == typeof(ECharStatusModel))
                {
                    notWriteCol.Add("FightAttribute");
                }
                else if(type == typeof(EDrama))
                {
                    notWriteCol.Add("DramaItems");
                    notWriteCol.Add("Conditions");
                    notWriteCol.Add("Events");
                }
                else if(type == typeof(EDramaItem))
                {
                    notWriteCol.Add("Events");
                    notWriteCol.Add("Conditions");
                }
                else if (type == typeof(EGameObject))
                {                   
                    notWriteCol.Add("Events");                    
                }
                else if (type == typeof(ETask))
                {
                    notWriteCol.Add("ExcuteList");
                    notWriteCol.Add("ConditionList");
                    notWriteCol.Add("EventList");
                }
                else if (type == typeof(EProps))
                {
                    notWriteCol.Add("ConditionList");
                    notWriteCol.Add("EventList");
                    notWriteCol.Add("GetEventList");
                }
            }            
            // Hands the writer a new list holding the same objects, so the caller's list is not
            // passed on.
            List<object> ok = objlist.Select(c => c).ToList();
            DStorage.SaveToFile(type, ok, notWriteCol);
            // Each item in objs must be an EBase, or the cast throws after the file has already
            // been written.
            for (int i = 0; i < objs.Count; i++)
            {
                RefreshCache((EBase)objs[i], isDelete);
            }
        }

        /// <summary>
        /// Keeps the cache in step with the file just saved, so later reads see the change without
        /// reloading.
        /// </summary>
        private static void RefreshCache(EBase obj, bool isDelete)
        {
            Type type = obj.GetType();
            //cache没有表，就返回
            if (!db.HasTable(type))
            {
                return;
            }

            // The object goes into the cache marked as unchanged.
            obj.SetValue("IsChange", false);

            if (isDelete)
            {
                db.GetTable(type).Delete(obj.ID);
            }
            else
            {
                //insert or replace
                db.GetTable(type).Save(obj);
            }           
        }

        public static void UnLoad<T>()
        {
            db.RemoveTable(typeof(T));
        }

        /// <summary>
        /// When the file is missing, ListAllFromFile returns an empty list, so an empty table is
        /// cached. It is not retried until UnLoad removes it.
        /// </summary>
        private static void MakeSureToCache(Type type)
        {
            if (!db.HasTable(type))
            {
                db.AddTable(type, DStorage.ListAllFromFile(type));
            }
        }
    }
}
