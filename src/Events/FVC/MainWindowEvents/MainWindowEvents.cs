/*
 * Main window clicks as a tree of nested event types: menus, top buttons, the bottom buttons bar
 * and promotions. Nesting only groups names; every type derives from the abstract BaseEvent, so
 * MenuFile.AddVideo and TopButtons.AddVideo are unrelated types, and a check for MenuFile does not
 * match MenuFile.AddVideo.
 */
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC.MainWindowEvents
{
    /// <summary>
    /// Clicks in the main window. Every item derives from BaseEvent, not from its menu, so that it
    /// is reported under its own label.
    /// </summary>
    public static class MainWindowEvents
    {
        /// <summary>
        /// Abstract, so only the concrete nested types can be sent; it adds nothing to IEvent.
        /// </summary>
        public abstract class BaseEvent : IEvent
        {
        }

        /// <summary>
        /// MenuFile can be sent on its own as well as each of its items.
        /// </summary>
        public class MenuFile : BaseEvent
        {
            /// <summary>
            /// Type.Name gives "AddVideo" here and for TopButtons.AddVideo alike; only the full
            /// name, with its declaring type, tells them apart:
            /// "...MainWindowEvents+MenuFile+AddVideo" versus
            /// "...MainWindowEvents+TopButtons+AddVideo".
            /// </summary>
            public class AddVideo : BaseEvent
            {
            }

            public class AddAudio : BaseEvent
            {
            }

            public class AddDvd : BaseEvent
            {
            }

            public class AddPhoto : BaseEvent
            {
            }

            public class SaveProject : BaseEvent
            {
            }

            public class LoadProject : BaseEvent
            {
            }

            public class Options : BaseEvent
            {
            }

            public class Exit : BaseEvent
            {
            }
        }

        public class MenuEdit : BaseEvent
        {
            public class Edit : BaseEvent
            {
            }

            public class Paste : BaseEvent
            {
            }

            public class Remove : BaseEvent
            {
            }

            public class RemoveAll : BaseEvent
            {
            }
        }

        /// <summary>
        /// MenuConvert, MenuActivateKey, MenuDonate and PromotionPicture have no nested items and
        /// no data.
        /// </summary>
        public class MenuConvert : BaseEvent
        {
        }

        public class MenuActivateKey : BaseEvent
        {
        }

        public class MenuDonate : BaseEvent
        {
        }

        public class PromotionPicture : BaseEvent
        {
        }

        /// <summary>
        /// MenuHelp holds eight items, none of them with data.
        /// </summary>
        public class MenuHelp : BaseEvent
        {
            public class IntroVideo : BaseEvent
            {
            }

            public class SupportedFormats : BaseEvent
            {
            }

            public class SupportedSites : BaseEvent
            {
            }

            public class VersionHistory : BaseEvent
            {
            }

            public class RemoveBranding : BaseEvent
            {
            }

            public class GetMegaPack : BaseEvent
            {
            }

            public class About : BaseEvent
            {
            }

            public class PaymentSettings : BaseEvent
            {
            }
        }

        /// <summary>
        /// Promotion carries its PromotionType in Type and has no nested items.
        /// </summary>
        public class Promotion : BaseEvent
        {
            public PromotionType Type { get; set; }
        }

        public class TopButtons : BaseEvent
        {
            public class AddVideo : BaseEvent
            {
            }

            public class AddAudio : BaseEvent
            {
            }

            public class AddDvd : BaseEvent
            {
            }

            public class AddPhoto : BaseEvent
            {
            }

            public class PasteUrl : BaseEvent
            {
            }

            public class DravotoCom : BaseEvent
            {
            }
        }

        /// <summary>
        /// Of the bar's items, FormatClick and AddToFavorites carry the format, and the scroll
        /// buttons carry a Direction string.
        /// </summary>
        public class BottomButtonsBar : BaseEvent
        {
            public class FormatClick : BaseEvent
            {
                public string Format { get; set; }
            }

            public class AddToFavorites : BaseEvent
            {
                public string Format { get; set; }
            }

            /// <summary>
            /// Direction is a string even though the left and right buttons are separate types.
            /// </summary>
            public class LeftScrollButton : BaseEvent
            {
                public string Direction { get; set; }
            }

            public class RightScrollButton : BaseEvent
            {
                public string Direction { get; set; }
            }
        }
    }
}
