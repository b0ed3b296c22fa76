namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// Named activity ranges of a role (ERole.ActivityRange).
    /// </summary>
    public static class ActivityRange
    {
        /// <summary>
        /// Fights up close on the ground.
        /// </summary>
        public const SpaceRange Close = SpaceRange.Ground;

        /// <summary>
        /// Moves on land.
        /// </summary>
        public const SpaceRange LandRange = SpaceRange.Ground;
    }
}
