namespace Assets.Scripts.Model.Entity
{
    /// <summary>
    /// A character definition seen as a role row; any ERole converts to it.
    /// </summary>
    public class ECharacter
    {
        /// <summary>
        /// The role row this character stands for.
        /// </summary>
        public ERole Role { get; private set; }

        public static implicit operator ECharacter(ERole role)
        {
            return role == null ? null : new ECharacter { Role = role };
        }
    }
}
