/*
 * Events for the slow speed popup split test, shown before or during conversion. Separate types
 * mark which moment; only the speed up click uses a DuringConversion flag instead.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC.SplitTests
{
    public static class SlowSpeedAttentionPopupEvents
    {
        public class ShowBeforeConversionEvent : IEvent
        {
        }

        public class ShowDuringConversionEvent : IEvent
        {
        }

        public class SpeedNotificationPopupSpeedUpClickedEvent : IEvent
        {
            public bool DuringConversion { get; set; }
        }

        public class PlayVideoButtonClicked : IEvent
        {
        }

        public class BeforeConversionContinueSlowlyClickedEvent : IEvent
        {
        }

        public class DuringConversionContinueSlowlyClickedEvent : IEvent
        {
        }
    }
}
