/*
 * Turns the item type, item source and FFmpeg enums into report strings by their member names, so
 * AddedItemSource.LinkField becomes "LinkField"; renaming an enum member changes what is reported.
 */
namespace Analytics.Events.FVC
{
    /// <summary>
    /// The strings under which enum values are reported.
    /// </summary>
    public static class AnalyticsStringExtensions
    {
        public static string ToAnalyticsString(this AddedItemType type)
        {
            return type.ToString();
        }

        public static string ToAnalyticsString(this AddedItemSource source)
        {
            return source.ToString();
        }

        public static string ToAnalyticString(this FfmpegParameter ffmpeg)
        {
            return ffmpeg.ToString();
        }
    }
}
