using System.Collections.Generic;
using System.Linq;

namespace Lemon.CacheDB
{
    /// <summary>
    /// The rows of one table in file order, with a lookup by ID (the first row wins when an ID
    /// repeats). Readers get a snapshot, so a change during a loop does not disturb it.
    /// </summary>
    public class DBTable
    {
        private readonly object syncRoot = new object();
        private List<object> rows;
        private Dictionary<int, object> rowsById;
        private object[] snapshot;

        public DBTable(List<object> rows)
        {
            this.rows = rows == null ? new List<object>() : new List<object>(rows);
            Rebuild();
        }

        /// <summary>
        /// The row with this ID, or null.
        /// </summary>
        public object Get(int id)
        {
            lock (syncRoot)
            {
                object row;
                rowsById.TryGetValue(id, out row);
                return row;
            }
        }

        public IEnumerable<object> GetAll()
        {
            lock (syncRoot)
            {
                return snapshot;
            }
        }

        public IEnumerable<T> GetAll<T>()
        {
            return GetAll().OfType<T>();
        }

        /// <summary>
        /// Removes every row with this ID.
        /// </summary>
        public void Delete(int id)
        {
            lock (syncRoot)
            {
                rows.RemoveAll(c => IdOf(c) == id);
                Rebuild();
            }
        }

        /// <summary>
        /// Replaces the row with the same ID in place, or appends the row when its ID is new.
        /// </summary>
        public void Save(object row)
        {
            if (row == null)
            {
                return;
            }
            lock (syncRoot)
            {
                int id = IdOf(row);
                int index = rows.FindIndex(c => IdOf(c) == id);
                if (index < 0)
                {
                    rows.Add(row);
                }
                else
                {
                    rows[index] = row;
                    rows.RemoveAll(c => !ReferenceEquals(c, row) && IdOf(c) == id);
                }
                Rebuild();
            }
        }

        private void Rebuild()
        {
            rowsById = new Dictionary<int, object>();
            foreach (object row in rows)
            {
                int id = IdOf(row);
                if (!rowsById.ContainsKey(id))
                {
                    rowsById.Add(id, row);
                }
            }
            snapshot = rows.ToArray();
        }

        private static int IdOf(object row)
        {
            IData data = row as IData;
            return data == null ? 0 : data.ID;
        }
    }
}
