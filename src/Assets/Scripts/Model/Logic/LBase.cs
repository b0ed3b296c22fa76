using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Model.DAL;
using Lemon.CacheDB;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// 逻辑基类 - table access by entity type through the DBase cache (a table loads from its CSV
    /// file on first use). Deleting rewrites the table's file and the cache.
    /// </summary>
    public class LBase
    {
        /// <summary>
        /// The row with this ID, or null.
        /// </summary>
        public static T Get<T>(int id) where T : IData
        {
            return DBase.Get(typeof(T), id) as T;
        }

        /// <summary>
        /// Every row in file order.
        /// </summary>
        public static IEnumerable<T> ListAll<T>() where T : IData
        {
            return DBase.ListAllFromCache<T>();
        }

        public static IEnumerable<object> ListAll(Type type)
        {
            return DBase.ListAllFromCache(type);
        }

        public static List<T> Query<T>(Func<T, bool> predicate) where T : IData
        {
            return ListAll<T>().Where(predicate).ToList();
        }

        public static void Delete<T>(int id) where T : IData
        {
            DeleteAll(typeof(T), new List<int> { id });
        }

        public static void DeleteAll<T>(List<int> ids) where T : IData
        {
            DeleteAll(typeof(T), ids);
        }

        /// <summary>
        /// Removes the rows with these IDs from the table's file and cache; when none of them
        /// exists nothing is written.
        /// </summary>
        public static void DeleteAll(Type type, List<int> ids)
        {
            if (ids == null || ids.Count == 0)
            {
                return;
            }
            HashSet<int> idSet = new HashSet<int>(ids);
            List<object> all = DBase.ListAllFromCache(type).ToList();
            List<object> deleted = all.Where(c => IsIn(c, idSet)).ToList();
            if (deleted.Count == 0)
            {
                return;
            }
            List<object> kept = all.Where(c => !IsIn(c, idSet)).ToList();
            DBase.SaveAll(type, kept, deleted, true);
        }

        private static bool IsIn(object row, HashSet<int> ids)
        {
            IData data = row as IData;
            return data != null && ids.Contains(data.ID);
        }
    }
}
