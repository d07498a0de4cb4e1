namespace SplitTesting.Tests
{
    /// <summary>
    /// Converts with the new FFmpeg for the main formats.
    /// </summary>
    public class NewFFmpegMainSplitTest : SplitTest<NewFFmpegMainSplitTest.Groups>
    {
        public enum Groups
        {
            Control,
            Enabled
        }
    }

    /// <summary>
    /// Converts with the new FFmpeg for all files.
    /// </summary>
    public class NewFFmpegAllFilesSplitTest : SplitTest<NewFFmpegAllFilesSplitTest.Groups>
    {
        public enum Groups
        {
            Control,
            Enabled
        }
    }
}
