namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Values of CheckJumpState used by skill checks.
    /// </summary>
    public static class CheckJumpType
    {
        /// <summary>
        /// The skill does not depend on the jump count.
        /// </summary>
        public const CheckJumpState None = CheckJumpState.None;
    }
}
