namespace Toggling
{
    public static class Configuration
    {
        /// <summary>
        /// Tells whether toggle T is on.
        /// </summary>
        public static bool IsEnabled<T>() where T : IToggle, new()
        {
            return new T().IsEnabled;
        }
    }
}
