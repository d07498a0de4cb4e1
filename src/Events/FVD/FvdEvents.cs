/*
 * Event types for sessions, added links, and single or playlist downloads under
 * Analytics.Events.FVD. The four download events share Format, Size, Duration and VideoQuality,
 * and the playlist ones add CountVideo.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVD
{
    public class FvdStartSessionEvent : IEvent
    {
        public object Parameters { get; set; }
    }

    public class FvdCloseApplicationEvent : IEvent
    {
    }

    public class AddUrlToDownloadEvent : IEvent
    {
        /// <summary>
        /// Null while the link has not been checked yet.
        /// </summary>
        public bool? IsValidLink { get; set; }
        /// <summary>
        /// Url is a plain string, so text that has not been parsed can be reported.
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// VideoCount stays 0 unless it is set, as in Program, where only Url is given.
        /// </summary>
        public int VideoCount { get; set; }
    }

    public class StartDownloadEvent : IEvent
    {
        public string Format { get; set; }
        public long Size { get; set; }
        public long Duration { get; set; }
        public string VideoQuality { get; set; }
    }

    public class FvdVideoDownloadEvent : IEvent
    {
        public string Format { get; set; }
        public long Size { get; set; }
        public long Duration { get; set; }
        public string VideoQuality { get; set; }
    }

    public class StartPlaylistDownloadEvent : IEvent
    {
        public string Format { get; set; }
        public long Size { get; set; }
        public long Duration { get; set; }
        public string VideoQuality { get; set; }
        /// <summary>
        /// The count is named CountVideo here but VideoCount on AddUrlToDownloadEvent.
        /// </summary>
        public int CountVideo { get; set; }
    }

    public class StopPlaylistDownloadEvent : IEvent
    {
        public string Format { get; set; }
        public long Size { get; set; }
        public long Duration { get; set; }
        public string VideoQuality { get; set; }
        public int CountVideo { get; set; }
    }
}
