/*
 * Event types for the application opening and for the result of receiving file info statistics; of
 * the two result types, only the failure one carries text, in AdditionalInfo.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.Common
{
    public class ApplicationOpenedEvent : IEvent
    {
        public string Label { get; set; }
        public object Parameters { get; set; }
        public int ParametersVersion { get; set; }
    }

    public static class FileInfoStatisticsReceivedEvents
    {
        public class ReceivedSuccessfullyEvent : IEvent
        {
        }

        public class ReceivedWithFailEvent : IEvent
        {
            public string AdditionalInfo { get; set; }
        }
    }
}
