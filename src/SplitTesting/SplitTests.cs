namespace SplitTesting
{
    /// <summary>
    /// Holds one shared instance of each split test.
    /// </summary>
    public static class SplitTests
    {
        public static T Get<T>() where T : new()
        {
            return Shared<T>.Instance;
        }

        private static class Shared<T> where T : new()
        {
            public static readonly T Instance = new T();
        }
    }
}
