/*
 * Event types for the cut video window: the button click that opens it, its OK click with whether
 * anything changed, and its closing, each with the format.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC
{
    public static class CutVideoEvents
    {
        public class OkClickedEvent : IEvent
        {
            public bool HasChanges { get; set; }
            public string Format { get; set; }
        }

        public class CutVideoButtonClickedEvent : IEvent
        {
            public string Format { get; set; }
        }

        public class WindowClosedEvent : IEvent
        {
            public string Format { get; set; }
        }
    }
}
