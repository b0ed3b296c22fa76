/*
 * Process-wide holder for tutorial state, reached through Instance, which is created lazily on
 * first access.
 */
namespace Assets.Scripts.Model.Logic
{
    public class TeachSystem
    {
        /// <summary>
        /// Starts false on each new instance; nothing in this class sets it.
        /// </summary>
        public bool IsPickedUpWeapon = false;

        private static TeachSystem _Instance;
        public static TeachSystem Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new TeachSystem();
                }
                return _Instance;
            }
        }
    }
}
