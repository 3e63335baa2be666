namespace POSLoaderLibrary.LibraryUtils
{
    /// <summary>
    /// One shared instance of T per process, made when the type is first used.
    /// </summary>
    public class SingletonBase<T> where T : class, new()
    {
        private static readonly T instance = new T();

        public static T Instance
        {
            get { return instance; }
        }
    }
}
