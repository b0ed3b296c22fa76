using System;

namespace Lemon
{
    /// <summary>
    /// Marks an entity member that is not a table column (derived or looked up from other
    /// tables), so the CSV writer gives it no column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
    public class NotDataFieldAttribute : Attribute
    {
    }
}
