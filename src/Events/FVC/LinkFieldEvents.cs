/*
 * Event types for the link field: pasting, downloading with or without a link by button or by
 * Enter, clearing the field, and the not-activated formats area; none carries data.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC
{
    public static class LinkFieldEvents
    {
        public class PasteUrlEvent : IEvent
        {
        }

        public class DownloadWithLinkEvent : IEvent
        {
        }

        public class DownloadWithoutLinkEvent : IEvent
        {
        }

        public class PressEnterDownloadWithLinkEvent : IEvent
        {
        }

        public class PressEnterDownloadWithoutLinkEvent : IEvent
        {
        }

        public class LinkFieldClearEvent : IEvent
        {
        }

        public class NotActivatedFormatsAreaEvent : IEvent
        {
        }
    }
}
