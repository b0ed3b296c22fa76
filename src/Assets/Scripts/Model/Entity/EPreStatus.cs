namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Prerequisite status of a status bonus (EStatusFightAttribute.PreStatus).
    /// </summary>
    public static class EPreStatus
    {
        /// <summary>
        /// No prerequisite: the bonus always applies.
        /// </summary>
        public const StatusFuncType None = StatusFuncType.None;
    }
}
