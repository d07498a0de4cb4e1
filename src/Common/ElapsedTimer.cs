using System.Diagnostics;

namespace Analytics.Common
{
    /// <summary>
    /// Counts the milliseconds since it was created.
    /// </summary>
    public class ElapsedTimer : IElapsedTimer
    {
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public long GetElapsedMillis()
        {
            return _stopwatch.ElapsedMilliseconds;
        }
    }
}
