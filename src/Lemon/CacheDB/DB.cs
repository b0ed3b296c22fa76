using System;
using System.Collections.Generic;

namespace Lemon.CacheDB
{
    /// <summary>
    /// In-memory database: one table of loaded rows per entity type. Safe to use from several
    /// threads.
    /// </summary>
    public class DB
    {
        private readonly Dictionary<Type, DBTable> tables = new Dictionary<Type, DBTable>();
        private readonly object syncRoot = new object();

        public DB(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool HasTable(Type type)
        {
            lock (syncRoot)
            {
                return tables.ContainsKey(type);
            }
        }

        /// <summary>
        /// Adds the table for type, replacing any table already held for it.
        /// </summary>
        public void AddTable(Type type, List<object> rows)
        {
            DBTable table = new DBTable(rows);
            lock (syncRoot)
            {
                tables[type] = table;
            }
        }

        /// <summary>
        /// The table for type, or null when none is held.
        /// </summary>
        public DBTable GetTable(Type type)
        {
            lock (syncRoot)
            {
                DBTable table;
                tables.TryGetValue(type, out table);
                return table;
            }
        }

        public void RemoveTable(Type type)
        {
            lock (syncRoot)
            {
                tables.Remove(type);
            }
        }
    }
}
