public enum CharStatusType
{
    /// <summary>
    /// Zero, so an unset field reads as Continuity.
    /// </summary>
    Continuity = 0, //持续增益
    Periodicity = 1 // 周期增益
}
