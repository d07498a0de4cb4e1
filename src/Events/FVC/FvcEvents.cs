/*
 * Event types for sessions, downloads, adding items, format properties, conversion, branding and
 * quality popups, payment and key activation. Each is a plain class of settable properties that
 * implements IEvent; only FvcStartSessionEvent has logic, stamping its own creation time. Many
 * types carry just a Format string, so the class itself names what happened.
 */
using System;
using Analytics.UserBehaviour;

namespace Analytics.Events.FVC
{
    public class FvcStartSessionEvent : IEvent
    {
        /// <summary>
        /// The stamp is taken when the event object is made, not when it is sent; an object
        /// initializer, as in Program, sets Parameters only after this constructor has run.
        /// </summary>
        public FvcStartSessionEvent()
        {
            // DateTime.Now is local time, so the value depends on the machine's clock and time
            // zone.
            CreationDateTime = DateTime.Now;
        }

        /// <summary>
        /// The private setter leaves the constructor as the only place that sets this value.
        /// </summary>
        public DateTime CreationDateTime { get; private set; }
        /// <summary>
        /// Parameters takes any object, such as the anonymous { Language = "en" } that Program
        /// passes.
        /// </summary>
        public object Parameters { get; set; }
    }

    public class FvcStartVideoDownloadEvent : IEvent
    {
        public string Format { get; set; }
        public long Size { get; set; }
        public long Duration { get; set; }
        /// <summary>
        /// VideoQuality is a string, not an enum, so any text is accepted.
        /// </summary>
        public string VideoQuality { get; set; }
    }

    /// <summary>
    /// The start and finish download events carry the same four properties, so a start and its
    /// finish can be compared field by field.
    /// </summary>
    public class FvcFinishVideoDownloadEvent : IEvent
    {
        public string Format { get; set; }
        public long Size { get; set; }
        public long Duration { get; set; }
        public string VideoQuality { get; set; }
    }

    public class ShowMainWindowFirstTimeEvent : IEvent
    {
    }

    public class ClickConvertToButtonEvent : IEvent
    {
        public string Format { get; set; }
        public string From { get; set; }
    }

    public class CloseApplicationEvent : IEvent
    {
    }

    public class CrashSessionEvent : IEvent
    {
        public string Message { get; set; }
    }

    public class ShowPackOfferEvent : IEvent
    {
        public string PackName { get; set; }
        public bool IsForced { get; set; }
        public string Features { get; set; }
        public string Location { get; set; }
    }

    public class SuccessInAppLoadingEvent : IEvent
    {
        public string PackType { get; set; }
        public string PaymentSystemTwoLetters { get; set; }
        public string OfferType { get; set; }
        public string Location { get; set; }
        public string PaymentSessionId { get; set; }
        /// <summary>
        /// Duration is a long with no unit in its name, unlike DurationInMilliseconds on
        /// FvcInApp.CloseEvent.
        /// </summary>
        public long Duration { get; set; }
    }

    /// <summary>
    /// Carries the same properties as SuccessInAppLoadingEvent, plus Type.
    /// </summary>
    public class FailureInAppLoadingEvent : IEvent
    {
        public string PackType { get; set; }
        public string PaymentSystemTwoLetters { get; set; }
        public string OfferType { get; set; }
        public string Location { get; set; }
        public string PaymentSessionId { get; set; }
        public long Duration { get; set; }
        public string Type { get; set; }
    }

    public class ClickPaymentButtonEvent : IEvent
    {
        public string PackName { get; set; }
        public string PaymentSystem { get; set; }
        public string OfferType { get; set; }
        public string Features { get; set; }
        public string Location { get; set; }
        public Guid ParamId { get; set; }
    }

    /// <summary>
    /// ItemUrl is a Uri here; FileId and ItemUrl are both settable, so an event can carry either,
    /// both or neither.
    /// </summary>
    public class ItemAddedSuccessEvent : IEvent
    {
        public AddedItemType Type { get; set; }
        public string FileId { get; set; }
        public Uri ItemUrl { get; set; }
        public AddedItemSource Source { get; set; }
    }

    /// <summary>
    /// Same properties as ItemAddedSuccessEvent except ItemUrl.
    /// </summary>
    public class UnsupportedVideoAddedSuccessEvent : IEvent
    {
        public AddedItemType Type { get; set; }
        public string FileId { get; set; }
        public AddedItemSource Source { get; set; }
    }

    public class ItemAddedFailedEvent : IEvent
    {
        public AddedItemType Type { get; set; }
        public string FileId { get; set; }
        public string Domain { get; set; }
        /// <summary>
        /// ItemUrl is a string here, unlike the Uri of ItemAddedSuccessEvent, so text that does not
        /// parse as a Uri can still be reported; Domain is a separate string beside it.
        /// </summary>
        public string ItemUrl { get; set; }
    }

    public class FormatPropertiesWindowShownEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class FormatPropertiesWindowClosedEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class RemoveBrandingButtonOnFormatPropertiesWindowClickEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class ConvertInHighQualityButtonOnFormatPropertiesWindowClickEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class UnlockPresetsAreaClickEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class ConvertButtonOnFormatPropertiesWindowClickEvent : IEvent
    {
        public string Format { get; set; }
        public string PresetName { get; set; }
    }

    public class ShowFileInFolderClickEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class PlayConvertedFileClickEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class ClickRemoveBrandingOnRemoveBrandingPopupEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class ClickHighQualityOnQualityNotificationPopupEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class ClickContinueOnRemoveBrandingPopupEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class ClickContinueWithLowQualityOnQualityNotificationPopupEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class CloseRemoveBrandingPopupEvent : IEvent
    {
        public string Format { get; set; }
    }

    /// <summary>
    /// The conversion complete and conversion window events carry FilesCount and which FFmpeg ran,
    /// as an FfmpegParameter that ToAnalyticString turns into its member name, Old or New.
    /// </summary>
    public class ConversionCompleteNotificationShowEvent : IEvent
    {
        public string Format { get; set; }
        public FfmpegParameter ParameterFfmpeg { get; set; }
        public int FilesCount { get; set; }
    }

    public class ConversionWindowShowEvent : IEvent
    {
        public string Format { get; set; }
        public FfmpegParameter ParameterFfmpeg { get; set; }
        public int FilesCount { get; set; }
    }

    public class PresetsListShowEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class NoInputFilesNotificationShowEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class ConversionWindowCloseWithConversionInterruptionClickEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class ConversionWindowCancelWithConversionInterruptionClickEvent : IEvent
    {
        public string Format { get; set; }
    }

    /// <summary>
    /// Unlike the other conversion window events, the speed up click carries no Format.
    /// </summary>
    public class ConversionWindowSpeedUpButtonClickEvent : IEvent
    {
    }

    public class ConversionWindowPauseClickEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class ConversionWindowResumeClickEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class ShowRemoveBrandingPopupEvent : IEvent
    {
        public string Format { get; set; }
    }

    public class RemoveBrandingOutputFormShownEvent : IEvent
    {
        public string Format { get; set; }
    }

    /// <summary>
    /// The failure notification carries the FFmpeg choice but no FilesCount.
    /// </summary>
    public class ConversionFailedNotificationShowEvent : IEvent
    {
        public string Format { get; set; }
        public FfmpegParameter ParameterFfmpeg { get; set; }
    }

    public class JoinEvent : IEvent
    {
        public bool ToEnable { get; set; }
    }

    public class ShowInsertKeyWindowEvent : IEvent
    {
    }

    /// <summary>
    /// The key window and activation success events carry the license key text itself as a string.
    /// </summary>
    public class InsertKeyWindowWithKeyEvent : IEvent
    {
        public string LicenseKey { get; set; }
    }

    public class InsertKeyWindowWithKeyClosedEvent : IEvent
    {
    }

    public class KeyActivationLoadingWindowShowEvent : IEvent
    {
    }

    public class KeyActivationSuccessWindowShowEvent : IEvent
    {
        public string LicenseKey { get; set; }
    }

    public class KeyActivationSuccessWindowClickEvent : IEvent
    {
    }

    public class KeyActivationProcessStartedEvent : IEvent
    {
    }

    public class VideoPreviewEditorButtonClickEvent : IEvent
    {
    }

    public class ShowSurveyAfterOfferEvent : IEvent
    {
    }

    /// <summary>
    /// SelectedVariant is the only data on the survey OK click; the close click carries none.
    /// </summary>
    public class OkSurveyButtonClickedEvent : IEvent
    {
        public int SelectedVariant { get; set; }
    }

    public class CloseSurveyButtonClickedEvent : IEvent
    {
    }

    /// <summary>
    /// A type with the same simple name exists in FvcInApp with different properties, AfterInApp
    /// and Features; only the namespace tells the two apart.
    /// </summary>
    public class OpenCheckoutInBrowserEvent : IEvent
    {
        public string Product { get; set; }
        public string PaymentSystem { get; set; }
        public string OfferType { get; set; }
        public string PurchaseFormSource { get; set; }
        public string Features { get; set; }
    }

    public class AddVideoAttemptEvent : IEvent
    {
    }

    public class ShowProtectedVideoPopup : IEvent
    {
    }
}
