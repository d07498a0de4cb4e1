namespace Analytics.Common
{
    /// <summary>
    /// Tells how long the application has been running, in milliseconds.
    /// </summary>
    public interface IElapsedTimer
    {
        long GetElapsedMillis();
    }
}
