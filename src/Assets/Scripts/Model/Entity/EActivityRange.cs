namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Activity ranges of a role (ERole.ActivityRange) as used by movement code.
    /// </summary>
    public static class EActivityRange
    {
        /// <summary>
        /// Bound to the ground area, so subject to gravity.
        /// </summary>
        public const SpaceRange OnlyInArea = SpaceRange.Ground;
    }
}
