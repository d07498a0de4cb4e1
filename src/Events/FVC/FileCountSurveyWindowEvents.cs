/*
 * Event types for the file count survey window: shown, one file chosen, several files chosen,
 * closed; none carries data.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC
{
    public static class FileCountSurveyWindowEvents
    {
        public class ShowEvent : IEvent
        {
        }

        public class SelectOneFileEvent : IEvent
        {
        }

        public class SelectSeveralFilesEvent : IEvent
        {
        }

        public class CloseEvent : IEvent
        {
        }
    }
}
