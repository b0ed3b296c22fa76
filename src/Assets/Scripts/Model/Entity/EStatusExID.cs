namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Status IDs that are built in code and have no status table row.
    /// </summary>
    public enum EStatusExID
    {
        /// <summary>
        /// Placeholder ID of the birth invincibility until the real status is created.
        /// </summary>
        Invincible = -1,
    }
}
