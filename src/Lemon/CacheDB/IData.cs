namespace Lemon.CacheDB
{
    /// <summary>
    /// Base of every cached table row: the row's key, read from the table's "ID" column.
    /// </summary>
    public class IData
    {
        public int ID { get; set; }
    }
}
