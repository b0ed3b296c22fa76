namespace Lemon
{
    /// <summary>
    /// One shared instance of T per process, created with new T() on first access (thread-safe).
    /// </summary>
    public class SingletonBase<T> where T : class, new()
    {
        private static readonly object syncRoot = new object();
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new T();
                        }
                    }
                }
                return instance;
            }
        }
    }
}
