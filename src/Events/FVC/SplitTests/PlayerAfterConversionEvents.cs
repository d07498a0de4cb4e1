/*
 * Events for a split test of a player shown after conversion: shown, remove logo clicked, show in
 * folder clicked, closed; none carries data.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC.SplitTests
{
    public static class PlayerAfterConversionEvents
    {
        public class ShowEvent : IEvent
        {
        }

        public class RemoveLogoClickedEvent : IEvent
        {
        }

        public class ShowInFolderButtonClickedEvent : IEvent
        {
        }

        public class CloseEvent : IEvent
        {
        }
    }
}
