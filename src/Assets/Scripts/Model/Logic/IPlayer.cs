using UnityEngine;

namespace Assets.Scripts.Model.Logic
{
    /// <summary>
    /// The player character object seen through its components; any GameObject converts to it.
    /// </summary>
    public class IPlayer
    {
        private readonly GameObject gameObject;

        private IPlayer(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public static implicit operator IPlayer(GameObject gameObject)
        {
            return gameObject == null ? null : new IPlayer(gameObject);
        }
    }
}
