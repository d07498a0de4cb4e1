/*
 * Event types for the no audio popup: it being shown, converting with audio or going on without
 * it, and the convert-with-audio button of the format properties window; each carries the format.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC
{
    public static class NoAudioEvents
    {
        public class ShowPopupEvent : IEvent
        {
            public string Format { get; set; }
        }

        public class ClickConvertWithAudioOnNoAudioPopupEvent : IEvent
        {
            public string Format { get; set; }
        }

        public class ClickContinueWithoutAudioOnNoAudioPopupEvent : IEvent
        {
            public string Format { get; set; }
        }

        public class ConvertWithAudioButtonOnFormatPropertiesWindowClickEvent : IEvent
        {
            public string Format { get; set; }
        }
    }
}
