/*
 * Turns application events into funnel analytics events and passes them to an
 * AccumulativeHttpSender. Send reads the elapsed time once, then walks a long if/else chain of
 * type tests. The first branch that matches builds a FunnelEventBuilder seeded with the user id,
 * session id and application name, adds a name, an optional label, parameters and the elapsed
 * time, and hands the result to SendEvent. Main-window menu and button events are routed to
 * SendMainWindowEvent, which picks a label and optional parameters and sends a single Click.
 * Editor commands go through SendFunnelEventOnce, which sends each unique key at most once per
 * instance. Send returns false only when no branch recognises the event.
 */
using System;
using System.Collections.Generic;
using Analytics.Common;
using Analytics.Events.FVC;
using Analytics.UserBehaviour;
using SplitTesting;

namespace Analytics.Funnels
{
    /// <summary>
    /// The user id, session id, application name and collaborators are readonly and set at
    /// construction, so every event from one instance carries the same three identity values. The
    /// only state that changes over the instance's life is the set of unique keys already sent.
    /// </summary>
    public class FunnelEventSender : IAnalyticsSender
    {
        /// <summary>
        /// Holds the unique keys of editor events already sent through SendFunnelEventOnce. A key
        /// is added only after its send, and nothing here removes keys, so a key stays suppressed
        /// for the rest of this instance's life and the set grows by one entry per distinct key.
        /// </summary>
        private readonly HashSet<string> _eventHashes = new HashSet<string>();
        /// <summary>
        /// Receives every built event. SendEvent is the only method that calls it, and it passes
        /// both flags on unchanged.
        /// </summary>
        private readonly AccumulativeHttpSender _accumulativeHttpSender;
        /// <summary>
        /// Together with the session id and application name, this is passed to
        /// FunnelEventBuilder.Create for every event the class builds, so all output shares these
        /// three values.
        /// </summary>
        private readonly string _userId;
        private readonly string _sessionId;
        private readonly string _application;
        /// <summary>
        /// Read once at the start of each Send call, before the type tests run, and reused for
        /// everything sent in that call.
        /// </summary>
        private readonly IElapsedTimer _elapsedTimer;

        /// <summary>
        /// Stores its arguments without checking them. A null timer fails with
        /// NullReferenceException on the first Send, and a null sender fails on the first Send that
        /// reaches SendEvent, never here.
        /// </summary>
        public FunnelEventSender(AccumulativeHttpSender accumulativeHttpSender, string userId, string sessionId,
            string application, IElapsedTimer elapsedTimer)
        {
            _accumulativeHttpSender = accumulativeHttpSender;
            _userId = userId;
            _sessionId = sessionId;
            _application = application;
            _elapsedTimer = elapsedTimer;
        }

        /// <summary>
        /// Returns true when the event's runtime type matches a branch, even if that branch then
        /// sends nothing: a FvcInApp close outside loading, an added URL with no validity result,
        /// or a main-window event that SendMainWindowEvent does not label. Returns false when
        /// nothing matches. A null event fails every is test and so returns false, after the timer
        /// has been read. Branches are tested top to bottom and only the first match runs, so a
        /// type that satisfies several tests is handled by the earliest one.
        /// </summary>
        public bool Send(IEvent @event)
        {
            // Read before dispatch so every branch stamps the same value, and read even for events
            // that end in return false. Example: if the timer reports 5000 ms, every event sent
            // from this call carries 5000, except the FVC start-session branch, which adjusts it.
            var elapsed = _elapsedTimer.GetElapsedMillis();

            // This is the only branch that passes the event's own ParametersVersion alongside its
            // Parameters. It also sets sendRightNow to true while leaving sendSynchronously false,
            // the only branch with that combination.
            if (@event is Events.Common.ApplicationOpenedEvent)
            {
                var appOpenedEvent = (Events.Common.ApplicationOpenedEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Open Application")
                    .WithLabel(appOpenedEvent.Label)
                    .WithElapsedTime(elapsed)
                    .WithParameters(appOpenedEvent.Parameters, appOpenedEvent.ParametersVersion), true);
            }
            else if (@event is Events.FVC.FvcStartSessionEvent)
            {
                var startSessionEvent = (Events.FVC.FvcStartSessionEvent) @event;
                // Backdates the timer reading to the moment the event was created by subtracting
                // the event's age, measured with DateTime.Now, from the current elapsed value.
                // Example: with the timer at 5000 ms and the event created 1200.7 ms ago, the cast
                // to long drops the fraction and gives 5000 - 1200 = 3800. A creation time later
                // than now gives a negative age, so the result is then larger than the timer
                // value.
                var elapsedTime = elapsed - (long) (DateTime.Now - startSessionEvent.CreationDateTime).TotalMilliseconds;

                // Passes the event's Parameters without a second argument, unlike the
                // application-opened branch, and uses the adjusted elapsedTime instead of elapsed.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Start Session")
                    .WithParameters(startSessionEvent.Parameters)
                    .WithElapsedTime(elapsedTime));
            }
            else if (@event is Events.FVC.FvcStartVideoDownloadEvent)
            {
                // The anonymous object takes its member names, Format, Size, Duration and
                // VideoQuality, straight from the copied properties, so renaming an event property
                // also renames the sent field. The FVD StartDownloadEvent branch sends the same
                // name with the same four fields.
                var startVideoDownloadEvent = (Events.FVC.FvcStartVideoDownloadEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Start video download")
                    .WithParameters(new
                    {
                        startVideoDownloadEvent.Format,
                        startVideoDownloadEvent.Size,
                        startVideoDownloadEvent.Duration,
                        startVideoDownloadEvent.VideoQuality
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.FvcFinishVideoDownloadEvent)
            {
                var finishVideoDownloadEvent = (Events.FVC.FvcFinishVideoDownloadEvent) @event;

                // Sends the same four fields as the start branch under the name "Video download".
                // The FVD FvdVideoDownloadEvent branch produces the same name and fields, so both
                // applications report downloads in one shape.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Video download")
                    .WithParameters(new
                    {
                        finishVideoDownloadEvent.Format,
                        finishVideoDownloadEvent.Size,
                        finishVideoDownloadEvent.Duration,
                        finishVideoDownloadEvent.VideoQuality
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ShowMainWindowFirstTimeEvent)
            {
                // The event is not cast because none of its data is used. An empty anonymous
                // object is passed with 2 as the second WithParameters argument, so the event goes
                // out with a version value but no fields.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("MainWindowFirstTimePerSession")
                    .WithParameters(new { }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ClickConvertToButtonEvent)
            {
                // Format and From are copied from the event as they are. Name Click and label
                // "Convert to" mark this as the main convert button.
                var clickConvertToButtonEvent = (Events.FVC.ClickConvertToButtonEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("Convert to")
                    .WithParameters(new
                    {
                        Format = clickConvertToButtonEvent.Format,
                        From = clickConvertToButtonEvent.From
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.CloseApplicationEvent)
            {
                // This is one of three branches, with Crash Application and the FVD close, that
                // pass true for both sendRightNow and sendSynchronously to the accumulative
                // sender. It carries no parameters.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Close Application")
                    .WithElapsedTime(elapsed), true, true);
            }
            else if (@event is Events.FVC.CrashSessionEvent)
            {
                // Uses as instead of a cast. The is test just above guarantees the result is not
                // null here. The crash message is sent under the lowercase key message, and the
                // send flags match those of the close branch.
                var crash = @event as Events.FVC.CrashSessionEvent;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Crash Application")
                    .WithParameters(new
                    {
                        message = crash.Message
                    })
                    .WithElapsedTime(elapsed), true, true);
            }
            else if (@event is Events.FVC.ShowPackOfferEvent)
            {
                var showPackOfferEvent = (Events.FVC.ShowPackOfferEvent) @event;

                // An ExpandoObject is used instead of an anonymous type because Location must be
                // left out entirely when it is null. An anonymous type always has all of its
                // members, so it cannot drop one.
                dynamic parameters = new System.Dynamic.ExpandoObject();
                // Label is "Offer::" followed by the pack name, then "Forced" when IsForced is
                // set. A pack named Basic gives "Offer::BasicForced" when forced and
                // "Offer::Basic" otherwise. A null pack name formats as empty, giving "Offer::".
                parameters.Label = String.Format("Offer::{0}{1}", showPackOfferEvent.PackName,
                    showPackOfferEvent.IsForced ? "Forced" : String.Empty);
                parameters.Features = showPackOfferEvent.Features;
                if (showPackOfferEvent.Location != null)
                    parameters.Location = showPackOfferEvent.Location;
                // Features is always set, even when null, while Location appears only when
                // present. The dynamic parameters value is passed with 2 as the second argument.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show offer")
                    .WithParameters(parameters, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SuccessInAppLoadingEvent)
            {
                // string.Format("{0}", x) turns each value into a string, and a null value becomes
                // an empty string, not null. Location, PaymentSessionId and Duration are copied as
                // they are, so those can stay null. Label is "Click button::" followed by
                // PackType.
                var successInAppLoadingEvent = (Events.FVC.SuccessInAppLoadingEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show Checkout")
                    .WithParameters(new
                    {
                        Label = string.Format("Click button::{0}", successInAppLoadingEvent.PackType),
                        PaymentSystem = string.Format("{0}", successInAppLoadingEvent.PaymentSystemTwoLetters),
                        OfferType = string.Format("{0}", successInAppLoadingEvent.OfferType),
                        successInAppLoadingEvent.Location,
                        successInAppLoadingEvent.PaymentSessionId,
                        successInAppLoadingEvent.Duration
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.FvcInApp.StartLoadingEvent)
            {
                // Named Start with label CheckoutLoading. The Label parameter is built from
                // PackName here, where the other checkout branches use PackType or Product. No
                // payment session id or duration is sent.
                var startLoadingEvent = (Events.FVC.SplitTests.FvcInApp.StartLoadingEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Start")
                    .WithLabel("CheckoutLoading")
                    .WithParameters(new
                    {
                        Label = string.Format("Click button::{0}", startLoadingEvent.PackName),
                        PaymentSystem = string.Format("{0}", startLoadingEvent.PaymentSystemTwoLetters),
                        OfferType = string.Format("{0}", startLoadingEvent.OfferType),
                        startLoadingEvent.Location,
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.FailureInAppLoadingEvent)
            {
                // Uses the same parameter set as Show Checkout, plus Type converted to a string,
                // but is sent as Open/CheckoutFail. A null Type therefore shows up as an empty
                // string.
                var failure = (Events.FVC.FailureInAppLoadingEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Open")
                    .WithLabel("CheckoutFail")
                    .WithParameters(new
                    {
                        Label = string.Format("Click button::{0}", failure.PackType),
                        PaymentSystem = string.Format("{0}", failure.PaymentSystemTwoLetters),
                        OfferType = string.Format("{0}", failure.OfferType),
                        failure.Location,
                        failure.PaymentSessionId,
                        failure.Duration,
                        Type = string.Format("{0}", failure.Type)
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ClickPaymentButtonEvent)
            {
                var clickPaymentButtonEvent = (Events.FVC.ClickPaymentButtonEvent) @event;
                // The parameters are built in CreateParameters so that optional fields can be left
                // out. The result is sent as "Execute command" with 2 as the second argument.
                var parameters = CreateParameters(clickPaymentButtonEvent);
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Execute command")
                    .WithParameters(parameters, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ItemAddedSuccessEvent)
            {
                var itemAddedSuccessEvent = (Events.FVC.ItemAddedSuccessEvent) @event;

                // Type and the label both go through ToAnalyticsString. FileId is included only
                // when it contains a non-whitespace character. Domain and Url are included only
                // when ItemUrl is set, and come from its Host and AbsoluteUri. So an event with a
                // blank FileId and no URL sends Type alone.
                dynamic parameters = new System.Dynamic.ExpandoObject();
                parameters.Type = itemAddedSuccessEvent.Type.ToAnalyticsString();
                if (!string.IsNullOrWhiteSpace(itemAddedSuccessEvent.FileId))
                    parameters.FileId = itemAddedSuccessEvent.FileId;
                if (itemAddedSuccessEvent.ItemUrl != null) 
                {
                    parameters.Domain = itemAddedSuccessEvent.ItemUrl.Host;
                    parameters.Url = itemAddedSuccessEvent.ItemUrl.AbsoluteUri;
                }
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Add item")
                    .WithLabel(itemAddedSuccessEvent.Source.ToAnalyticsString())
                    .WithParameters(parameters, 4)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.UnsupportedVideoAddedSuccessEvent)
            {
                var unsupportedVideoAddedSuccessEvent = (Events.FVC.UnsupportedVideoAddedSuccessEvent) @event;

                // Uses the same name and label scheme as the supported-item branch. Format is
                // fixed to "hd", no URL fields are sent, and 5 is passed where that branch passes
                // 4.
                dynamic parameters = new System.Dynamic.ExpandoObject();
                parameters.Type = unsupportedVideoAddedSuccessEvent.Type.ToAnalyticsString();
                parameters.Format = "hd";
                if (!string.IsNullOrWhiteSpace(unsupportedVideoAddedSuccessEvent.FileId))
                    parameters.FileId = unsupportedVideoAddedSuccessEvent.FileId;
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Add item")
                    .WithLabel(unsupportedVideoAddedSuccessEvent.Source.ToAnalyticsString())
                    .WithParameters(parameters, 5)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ItemAddedFailedEvent)
            {
                var itemAddedFailedEvent = (Events.FVC.ItemAddedFailedEvent) @event;

                // Sent as Show/AddFileErrorNotification, not as an Add item failure. FileId
                // follows the same whitespace rule as the success branch.
                dynamic parameters = new System.Dynamic.ExpandoObject();
                parameters.Type = itemAddedFailedEvent.Type.ToAnalyticsString();
                if (!string.IsNullOrWhiteSpace(itemAddedFailedEvent.FileId))
                    parameters.FileId = itemAddedFailedEvent.FileId;
                // Unlike the success branch, the URL fields are chosen by Type, not by a null
                // check, and Domain and ItemUrl are copied from the event as they are. A Url-typed
                // failure with no domain therefore still adds a Domain member that holds null.
                if (itemAddedFailedEvent.Type == Events.FVC.AddedItemType.Url)
                {
                    parameters.Domain = itemAddedFailedEvent.Domain;
                    parameters.Url = itemAddedFailedEvent.ItemUrl;
                }
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("AddFileErrorNotification")
                    .WithParameters(parameters, 4)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.FormatPropertiesWindowShownEvent)
            {
                // Most branches from here to the LogoNotificationPopupClose one have the same
                // shape: a fixed name and label and one Format parameter copied from the event.
                // They differ only in name, label and the second WithParameters argument. The
                // convert-button branch also adds PresetName.
                var formatPropertiesWindowShownEvent = (Events.FVC.FormatPropertiesWindowShownEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("FormatPropertiesWindow")
                    .WithParameters(new
                    {
                        Format = formatPropertiesWindowShownEvent.Format
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.FormatPropertiesWindowClosedEvent)
            {
                var formatPropertiesWindowClosedEvent = (Events.FVC.FormatPropertiesWindowClosedEvent) @event;

                // Closing the window is reported as Click with the label
                // FormatPropertiesWindowClose, not with the Close name used by the survey and
                // player windows.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("FormatPropertiesWindowClose")
                    .WithParameters(new
                    {
                        Format = formatPropertiesWindowClosedEvent.Format
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.RemoveBrandingButtonOnFormatPropertiesWindowClickEvent)
            {
                var removeBrandingButtonOnFormatPropertiesWindowClickEvent = (Events.FVC.RemoveBrandingButtonOnFormatPropertiesWindowClickEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("FormatPropertiesWindowRemoveLogoButton")
                    .WithParameters(new
                    {
                        Format = removeBrandingButtonOnFormatPropertiesWindowClickEvent.Format
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ConvertInHighQualityButtonOnFormatPropertiesWindowClickEvent)
            {
                var convertInHighQualityButtonOnFormatPropertiesWindowClickEvent = (Events.FVC.ConvertInHighQualityButtonOnFormatPropertiesWindowClickEvent) @event;

                // Passes 1 as the second argument, as the unlock-presets branch does, where the
                // neighbouring format-properties clicks pass 2.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("FormatPropertiesWindowHighQualityButton")
                    .WithParameters(new
                    {
                        Format = convertInHighQualityButtonOnFormatPropertiesWindowClickEvent.Format
                    }, 1)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.UnlockPresetsAreaClickEvent)
            {
                var unlockPresetsAreaClickEvent = (Events.FVC.UnlockPresetsAreaClickEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("UnlockPresets")
                    .WithParameters(new
                    {
                        Format = unlockPresetsAreaClickEvent.Format
                    }, 1)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ConvertButtonOnFormatPropertiesWindowClickEvent)
            {
                var convertButtonOnFormatPropertiesWindowClickEvent = (Events.FVC.ConvertButtonOnFormatPropertiesWindowClickEvent) @event;

                // The only format-properties click with two parameters, Format and PresetName, and
                // the only one passing 3 as the second argument.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("FormatPropertiesWindowConvertButton")
                    .WithParameters(new
                    {
                        Format = convertButtonOnFormatPropertiesWindowClickEvent.Format,
                        PresetName = convertButtonOnFormatPropertiesWindowClickEvent.PresetName
                    }, 3)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ShowFileInFolderClickEvent)
            {
                var showFileInFolderClickEvent = (Events.FVC.ShowFileInFolderClickEvent) @event;

                // This branch and the next report buttons on the conversion window. Both labels
                // start with ConversionWindow and carry only the format.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("ConversionWindowShowInFolderButton")
                    .WithParameters(new
                    {
                        Format = showFileInFolderClickEvent.Format
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.PlayConvertedFileClickEvent)
            {
                var playConvertedFileClickEvent = (Events.FVC.PlayConvertedFileClickEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("ConversionWindowPlayConvertedButton")
                    .WithParameters(new
                    {
                        Format = playConvertedFileClickEvent.Format
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ClickRemoveBrandingOnRemoveBrandingPopupEvent)
            {
                var clickRemoveBrandingOnRemoveBrandingPopupEvent = (Events.FVC.ClickRemoveBrandingOnRemoveBrandingPopupEvent) @event;

                // This branch and the four after it report clicks in two popups, and they differ
                // only by label. Labels beginning LogoNotificationPopup belong to the branding
                // popup, and labels beginning QualityNotificationPopup belong to the quality
                // popup.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("LogoNotificationPopupConvertWithoutLogo")
                    .WithParameters(new
                    {
                        Format = clickRemoveBrandingOnRemoveBrandingPopupEvent.Format
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ClickHighQualityOnQualityNotificationPopupEvent)
            {
                var clickHighQualityOnQualityNotificationPopupEvent = (Events.FVC.ClickHighQualityOnQualityNotificationPopupEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("QualityNotificationPopupConvertInHighQuality")
                    .WithParameters(new
                    {
                        Format = clickHighQualityOnQualityNotificationPopupEvent.Format
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ClickContinueOnRemoveBrandingPopupEvent)
            {
                var clickContinueOnRemoveBrandingPopupEvent = (Events.FVC.ClickContinueOnRemoveBrandingPopupEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("LogoNotificationPopupContinueWithLogo")
                    .WithParameters(new
                    {
                        Format = clickContinueOnRemoveBrandingPopupEvent.Format
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ClickContinueWithLowQualityOnQualityNotificationPopupEvent)
            {
                var clickContinueWithLowQualityOnQualityNotificationPopupEvent = (Events.FVC.ClickContinueWithLowQualityOnQualityNotificationPopupEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("QualityNotificationPopupContinueWithLowQuality")
                    .WithParameters(new
                    {
                        Format = clickContinueWithLowQualityOnQualityNotificationPopupEvent.Format
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.CloseRemoveBrandingPopupEvent)
            {
                var closeRemoveBrandingPopupEvent = (Events.FVC.CloseRemoveBrandingPopupEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("LogoNotificationPopupClose")
                    .WithParameters(new
                    {
                        Format = closeRemoveBrandingPopupEvent.Format
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.MainWindowEvents.MainWindowEvents.BaseEvent)
            {
                // Sends every main-window event to SendMainWindowEvent. Any subtype of BaseEvent
                // therefore makes Send return true, even when SendMainWindowEvent finds no label
                // and sends nothing. Because this test sits after the specific FVC branches above,
                // a type that also matched one of those would be handled there first.
                SendMainWindowEvent((Events.FVC.MainWindowEvents.MainWindowEvents.BaseEvent) @event, elapsed);
            }
            else if (@event is Events.FVC.ConversionCompleteNotificationShowEvent)
            {
                var conversionCompleteNotificationShowEvent = (Events.FVC.ConversionCompleteNotificationShowEvent) @event;

                // Ffmpeg data is added when either flag is true. The all-files flag needs both the
                // GT_BuildConfigToggle configuration toggle and NewFFmpegAllFilesSplitTest added
                // and rolled with its Enabled group. Because of &&, the split test is not looked
                // up when the toggle is off. The main flag checks only NewFFmpegMainSplitTest.
                // Both flags are worked out again on every matching event and are not cached.
                var allFilesSplitTestEnabled = Toggling.Configuration.IsEnabled<Toggling.GT_BuildConfigToggle>() &&
                    SplitTestExtensions.AddedAndRolledWith(SplitTests.Get<SplitTesting.Tests.NewFFmpegAllFilesSplitTest>(),
                        SplitTesting.Tests.NewFFmpegAllFilesSplitTest.Groups.Enabled);
                bool mainSplitTestEnabled = SplitTestExtensions.AddedAndRolledWith(SplitTests.Get<SplitTesting.Tests.NewFFmpegMainSplitTest>(),
                    SplitTesting.Tests.NewFFmpegMainSplitTest.Groups.Enabled);

                if (allFilesSplitTestEnabled || mainSplitTestEnabled)
                {
                    // With Ffmpeg the parameter set has three fields and 4 is passed as the second
                    // argument. Without it there are two fields and 3 is passed. ParameterFfmpeg
                    // goes through ToAnalyticString before sending.
                    SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                        .WithName("Show")
                        .WithLabel("ConversionCompleteNotification")
                        .WithParameters(new
                        {
                            Format = conversionCompleteNotificationShowEvent.Format,
                            Ffmpeg = conversionCompleteNotificationShowEvent.ParameterFfmpeg.ToAnalyticString(),
                            Filescount = conversionCompleteNotificationShowEvent.FilesCount
                        }, 4)
                        .WithElapsedTime(elapsed));
                }
                else
                {
                    SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                        .WithName("Show")
                        .WithLabel("ConversionCompleteNotification")
                        .WithParameters(new
                        {
                            Format = conversionCompleteNotificationShowEvent.Format,
                            Filescount = conversionCompleteNotificationShowEvent.FilesCount
                        }, 3)
                        .WithElapsedTime(elapsed));
                }
            }
            else if (@event is Events.FVC.ConversionWindowShowEvent)
            {
                // Applies the same toggle and split-test rule as the conversion-complete branch,
                // with the same field sets and second arguments, to the ConversionWindow label.
                var conversionWindowShowEvent = (Events.FVC.ConversionWindowShowEvent) @event;

                var allFilesSplitTestEnabled = Toggling.Configuration.IsEnabled<Toggling.GT_BuildConfigToggle>() &&
                    SplitTestExtensions.AddedAndRolledWith(SplitTests.Get<SplitTesting.Tests.NewFFmpegAllFilesSplitTest>(),
                        SplitTesting.Tests.NewFFmpegAllFilesSplitTest.Groups.Enabled);
                bool mainSplitTestEnabled = SplitTestExtensions.AddedAndRolledWith(SplitTests.Get<SplitTesting.Tests.NewFFmpegMainSplitTest>(),
                    SplitTesting.Tests.NewFFmpegMainSplitTest.Groups.Enabled);

                if (allFilesSplitTestEnabled || mainSplitTestEnabled)
                {
                    SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                        .WithName("Show")
                        .WithLabel("ConversionWindow")
                        .WithParameters(new
                        {
                            Format = conversionWindowShowEvent.Format,
                            Ffmpeg = conversionWindowShowEvent.ParameterFfmpeg.ToAnalyticString(),
                            Filescount = conversionWindowShowEvent.FilesCount
                        }, 4)
                        .WithElapsedTime(elapsed));
                }
                else
                {
                    SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                        .WithName("Show")
                        .WithLabel("ConversionWindow")
                        .WithParameters(new
                        {
                            Format = conversionWindowShowEvent.Format,
                            Filescount = conversionWindowShowEvent.FilesCount
                        }, 3)
                        .WithElapsedTime(elapsed));
                }
            }
            else if (@event is Events.FVC.PresetsListShowEvent)
            {
                // Sends only the format, with 1 as the second argument.
                var presetsListShowEvent = (Events.FVC.PresetsListShowEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("Presets")
                    .WithParameters(new
                    {
                        Format = presetsListShowEvent.Format
                    }, 1)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.NoInputFilesNotificationShowEvent)
            {
                // This branch and several that follow call the one-argument form of
                // WithParameters, so no second argument is supplied.
                var noInputFilesNotificationShowEvent = (Events.FVC.NoInputFilesNotificationShowEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("NoInputFilesNotification")
                    .WithParameters(new
                    {
                        Format = noInputFilesNotificationShowEvent.Format
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ConversionWindowCloseWithConversionInterruptionClickEvent)
            {
                var conversionWindowCloseWithConversionInterruptionClickEvent = (Events.FVC.ConversionWindowCloseWithConversionInterruptionClickEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("ConversionWindowCloseWithConversionInterruption")
                    .WithParameters(new
                    {
                        Format = conversionWindowCloseWithConversionInterruptionClickEvent.Format
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ConversionWindowCancelWithConversionInterruptionClickEvent)
            {
                var conversionWindowCancelWithConversionInterruptionClickEvent = (Events.FVC.ConversionWindowCancelWithConversionInterruptionClickEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("ConversionWindowCancelWithConversionInterruption")
                    .WithParameters(new
                    {
                        Format = conversionWindowCancelWithConversionInterruptionClickEvent.Format
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ConversionWindowSpeedUpButtonClickEvent)
            {
                // The event is only type-tested. It is sent with a name and label and no
                // parameters.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("SpeedUpDuringConversion")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ConversionWindowPauseClickEvent)
            {
                var conversionWindowPauseClickEvent = (Events.FVC.ConversionWindowPauseClickEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("ConversionWindowPause")
                    .WithParameters(new
                    {
                        Format = conversionWindowPauseClickEvent.Format
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ConversionWindowResumeClickEvent)
            {
                var conversionWindowResumeClickEvent = (Events.FVC.ConversionWindowResumeClickEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("ConversionWindowResume")
                    .WithParameters(new
                    {
                        Format = conversionWindowResumeClickEvent.Format
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ShowRemoveBrandingPopupEvent)
            {
                var showRemoveBrandingPopupEvent = (Events.FVC.ShowRemoveBrandingPopupEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("LogoNotificationPopup")
                    .WithParameters(new
                    {
                        Format = showRemoveBrandingPopupEvent.Format
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.RemoveBrandingOutputFormShownEvent)
            {
                // Reuses the label FormatPropertiesWindowRemoveLogoButton from the remove-branding
                // click branch, but with the name Show, so the name is what separates a shown
                // button from a clicked one.
                var removeBrandingOutputFormShownEvent = (Events.FVC.RemoveBrandingOutputFormShownEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("FormatPropertiesWindowRemoveLogoButton")
                    .WithParameters(new
                    {
                        Format = removeBrandingOutputFormShownEvent.Format
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ConversionFailedNotificationShowEvent)
            {
                // Applies the same toggle and split-test rule again. Here the Ffmpeg variant
                // passes 2 and the plain variant passes no second argument, and no file count is
                // sent in either case.
                var conversionFailedNotificationShowEvent = (Events.FVC.ConversionFailedNotificationShowEvent)@event;

                var allFilesSplitTestEnabled = Toggling.Configuration.IsEnabled<Toggling.GT_BuildConfigToggle>() &&
                    SplitTestExtensions.AddedAndRolledWith(SplitTests.Get<SplitTesting.Tests.NewFFmpegAllFilesSplitTest>(),
                        SplitTesting.Tests.NewFFmpegAllFilesSplitTest.Groups.Enabled);
                bool mainSplitTestEnabled = SplitTestExtensions.AddedAndRolledWith(SplitTests.Get<SplitTesting.Tests.NewFFmpegMainSplitTest>(),
                    SplitTesting.Tests.NewFFmpegMainSplitTest.Groups.Enabled);

                if (allFilesSplitTestEnabled || mainSplitTestEnabled)
                {
                    SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                        .WithName("Show")
                        .WithLabel("ConversionFailedNotification")
                        .WithParameters(new
                        {
                            Format = conversionFailedNotificationShowEvent.Format,
                            Ffmpeg = conversionFailedNotificationShowEvent.ParameterFfmpeg.ToAnalyticString()
                        }, 2)
                        .WithElapsedTime(elapsed));
                }
                else
                {
                    SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                        .WithName("Show")
                        .WithLabel("ConversionFailedNotification")
                        .WithParameters(new
                        {
                            Format = conversionFailedNotificationShowEvent.Format,
                        })
                        .WithElapsedTime(elapsed));
                }
            }
            else if (@event is Events.FVC.JoinEvent)
            {
                // The label is chosen by ToEnable: "Join ToEnable" when it is true and "Join
                // ToDisable" when it is false.
                var joinEvent = (Events.FVC.JoinEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("Join " + (joinEvent.ToEnable ? "ToEnable" : "ToDisable"))
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ShowInsertKeyWindowEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("InsertKeyWindow")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.InsertKeyWindowWithKeyEvent)
            {
                // The event's LicenseKey is sent unchanged as a parameter. The key-activation
                // success branch below does the same.
                var insertKeyWindowWithKeyEvent = (Events.FVC.InsertKeyWindowWithKeyEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("InsertKeyWindowWithKey")
                    .WithParameters(
                        new
                        {
                            LicenseKey = insertKeyWindowWithKeyEvent.LicenseKey
                        })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.InsertKeyWindowWithKeyClosedEvent)
            {
                // Uses the same label as the InsertKeyWindowWithKey click branch but the name
                // Close, so the two are separated by name alone.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Close")
                    .WithLabel("InsertKeyWindowWithKey")
                    .WithElapsedTime(elapsed)); 
            }
            else if (@event is Events.FVC.KeyActivationLoadingWindowShowEvent)
            {
                // The key-activation branches from here through the process start carry no
                // parameters, except the success window show, which adds the license key.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("KeyActivationLoadingWindow")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.KeyActivationSuccessWindowShowEvent)
            {
                var keyActivationSuccessWindowShowEvent = (Events.FVC.KeyActivationSuccessWindowShowEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("KeyActivationSuccessWindow")
                    .WithParameters(new
                    {
                        LicenseKey = keyActivationSuccessWindowShowEvent.LicenseKey
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.KeyActivationSuccessWindowClickEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("KeyActivationSuccessWindow")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.KeyActivationProcessStartedEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Start")
                    .WithLabel("KeyActivationProcess")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.VideoPreviewEditorButtonClickEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("VideoPreviewEditorButton")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.Common.FileInfoStatisticsReceivedEvents.ReceivedSuccessfullyEvent)
            {
                // Both file-info branches share the name GetFileInfo and differ by label. Only the
                // failure case sends a parameter, additionalInfo, under a lowercase key.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("GetFileInfo")
                    .WithLabel("ReceivedSuccessfully")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.Common.FileInfoStatisticsReceivedEvents.ReceivedWithFailEvent)
            {
                var receivedWithFail = (Events.Common.FileInfoStatisticsReceivedEvents.ReceivedWithFailEvent)@event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("GetFileInfo")
                    .WithLabel("ReceivedWithFail")
                    .WithParameters(
                        new
                        {
                            additionalInfo = receivedWithFail.AdditionalInfo
                        })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ShowSurveyAfterOfferEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("SurveyAfterOffer")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.OkSurveyButtonClickedEvent)
            {
                var okSurveyButtonClickedEvent = (Events.FVC.OkSurveyButtonClickedEvent)@event;

                // The label is "SurveyAfterOffer_" followed by the selected variant formatted with
                // string.Format. A variant that formats as 3 gives "SurveyAfterOffer_3", and a
                // null variant gives "SurveyAfterOffer_".
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel(string.Format("SurveyAfterOffer_{0}", okSurveyButtonClickedEvent.SelectedVariant))
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.CloseSurveyButtonClickedEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Close")
                    .WithLabel("SurveyAfterOffer")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.SlowSpeedAttentionPopupEvents.ShowBeforeConversionEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("SpeedNotificationPopupBeforeConversion")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.SlowSpeedAttentionPopupEvents.ShowDuringConversionEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("SpeedNotificationPopupDuringConversion")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.SlowSpeedAttentionPopupEvents.SpeedNotificationPopupSpeedUpClickedEvent)
            {
                var speedNotificationPopupSpeedUpClickedEvent =
                    (Events.FVC.SplitTests.SlowSpeedAttentionPopupEvents.SpeedNotificationPopupSpeedUpClickedEvent)@event;

                // A single event type covers both popup positions. DuringConversion chooses
                // between the during-conversion and before-conversion SpeedUp labels.
                var label = speedNotificationPopupSpeedUpClickedEvent.DuringConversion
                    ? "SpeedNotificationPopupDuringConversionSpeedUp"
                    : "SpeedNotificationPopupBeforeConversionSpeedUp";

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel(label)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.SlowSpeedAttentionPopupEvents.PlayVideoButtonClicked)
            {
                // Despite coming from the slow-speed popup events, this is reported under a
                // ConversionWindow label.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("ConversionWindowPlayVideoButton")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.SlowSpeedAttentionPopupEvents.BeforeConversionContinueSlowlyClickedEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("SpeedNotificationPopupBeforeConversionContinueSlowly")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.SlowSpeedAttentionPopupEvents.DuringConversionContinueSlowlyClickedEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("SpeedNotificationPopupDuringConversionContinueSlowly")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.PlayerAfterConversionEvents.ShowEvent)
            {
                // The player-window branches report show, two button clicks and close under labels
                // that all start with PlayerWindow. None of them reads event data.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("PlayerWindow")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.PlayerAfterConversionEvents.RemoveLogoClickedEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("PlayerWindowRemoveLogoButton")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.PlayerAfterConversionEvents.ShowInFolderButtonClickedEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("PlayerWindowShowInFolderButton")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.PlayerAfterConversionEvents.CloseEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Close")
                    .WithLabel("PlayerWindow")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.FvcInApp.CloseEvent)
            {
                var closeEvent = (Events.FVC.SplitTests.FvcInApp.CloseEvent) @event;
                // Only closes that happen during loading are reported. Any other close returns
                // true without sending, so the caller still sees it as handled.
                if (!closeEvent.DuringLoading)
                    return true;

                // The parameters are supplied in two WithParameters calls, and the second object
                // repeats DurationInMilliseconds and adds the payment fields. PaymentSystem and
                // OfferType are converted to strings, so null becomes empty, while
                // PaymentSessionId and PurchaseFormSource are copied as they are.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Close")
                    .WithLabel("CheckoutDuringLoading")
                    .WithParameters(new {DurationInMilliseconds = closeEvent.DurationInMilliseconds})
                    .WithParameters(new
                    {
                        PaymentSystem = string.Format("{0}", closeEvent.PaymentSystem),
                        OfferType = string.Format("{0}", closeEvent.OfferType),
                        DurationInMilliseconds = closeEvent.DurationInMilliseconds,
                        PaymentSessionId = closeEvent.PaymentSessionId,
                        PurchaseFormSource = closeEvent.PurchaseFormSource
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.FvcInApp.OpenCheckoutInBrowserEvent)
            {
                // Two distinct OpenCheckoutInBrowserEvent types exist. This one, from the FvcInApp
                // split-test namespace, is tested first. Its Type parameter is AfterInappTimeout
                // when AfterInApp is true and WithoutInappOpenAttempt otherwise, and it is sent
                // with Features.
                var checkout = (Events.FVC.SplitTests.FvcInApp.OpenCheckoutInBrowserEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("CheckoutInBrowser")
                    .WithParameters(new
                    {
                        Type = checkout.AfterInApp ? "AfterInappTimeout" : "WithoutInappOpenAttempt",
                        Features = checkout.Features
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.OpenCheckoutInBrowserEvent)
            {
                // The other OpenCheckoutInBrowserEvent produces the same name and label with a
                // purchase-style parameter set: Label built from Product, PaymentSystem and Pack
                // converted to strings (null becomes empty), and Location taken from
                // PurchaseFormSource.
                var checkout = (Events.FVC.OpenCheckoutInBrowserEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("CheckoutInBrowser")
                    .WithParameters(new
                    {
                        Label = string.Format("Click button::{0}", checkout.Product),
                        PaymentSystem = string.Format("{0}", checkout.PaymentSystem),
                        Pack = string.Format("{0}", checkout.OfferType),
                        Location = checkout.PurchaseFormSource,
                        Features = checkout.Features
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.FvcInApp.ShowCheckoutEvent)
            {
                var checkout = (Events.FVC.SplitTests.FvcInApp.ShowCheckoutEvent) @event;

                // Sends the same name, "Show Checkout", and the same fields as the
                // SuccessInAppLoadingEvent branch, minus Duration.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show Checkout")
                    .WithParameters(new
                    {
                        Label = string.Format("Click button::{0}", checkout.PackType),
                        PaymentSystem = string.Format("{0}", checkout.PaymentSystemTwoLetters),
                        OfferType = string.Format("{0}", checkout.OfferType),
                        checkout.Location,
                        checkout.PaymentSessionId
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.FvcInApp.OpenCheckoutDuringLoadingEvent)
            {
                // Unlike the other checkout branches, PaymentSystem and OfferType are copied
                // without string.Format, so a null value stays null here instead of becoming an
                // empty string.
                var openCheckoutDuringLoadingEvent = (Events.FVC.SplitTests.FvcInApp.OpenCheckoutDuringLoadingEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Open")
                    .WithLabel("CheckoutDuringLoading")
                    .WithParameters(new
                    {
                        Label = string.Format("Click button::{0}", openCheckoutDuringLoadingEvent.Product),
                        PaymentSystem = openCheckoutDuringLoadingEvent.PaymentSystem,
                        OfferType = openCheckoutDuringLoadingEvent.OfferType,
                        openCheckoutDuringLoadingEvent.Source
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.AddVideoAttemptEvent)
            {
                // Named Start with label AddVideoItemProcess, sent for each add attempt regardless
                // of outcome, since the event is not read.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Start")
                    .WithLabel("AddVideoItemProcess")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.FileCountSurveyWindowEvents.ShowEvent)
            {
                // The file-count survey window is reported as one Show and three Clicks. Closing
                // it is a Click on CrossFileCountSurveyWindow, not a Close.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("FileCountSurveyWindow")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.FileCountSurveyWindowEvents.SelectOneFileEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("OnlyOneFileCountSurveyWindow")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.FileCountSurveyWindowEvents.SelectSeveralFilesEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("SeveralFilesCountSurveyWindow")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.FileCountSurveyWindowEvents.CloseEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("CrossFileCountSurveyWindow")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.CutVideoEvents.OkClickedEvent)
            {
                var okClickedEvent = (Events.FVC.CutVideoEvents.OkClickedEvent) @event;

                // The name itself carries the outcome and no label is set. HasChanges selects
                // CutVideoWindowOK_Changed or CutVideoWindowOK_NotChanged, and the event's format
                // is attached.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName(okClickedEvent.HasChanges ? "CutVideoWindowOK_Changed" : "CutVideoWindowOK_NotChanged" )
                    .WithParameters(new
                    {
                        Format = okClickedEvent.Format,
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.CutVideoEvents.CutVideoButtonClickedEvent)
            {
                var cutVideoButtonClickedEvent = (Events.FVC.CutVideoEvents.CutVideoButtonClickedEvent) @event;

                // This branch and the next put the whole action in the name ("Click CutVideo",
                // "Click CutVideoWindowClose") instead of splitting it into name and label as most
                // branches do.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click CutVideo")
                    .WithParameters(new
                    {
                        Format = cutVideoButtonClickedEvent.Format,
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.CutVideoEvents.WindowClosedEvent)
            {
                var windowClosedEvent = (Events.FVC.CutVideoEvents.WindowClosedEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click CutVideoWindowClose")
                    .WithParameters(new
                    {
                        Format = windowClosedEvent.Format,
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.NoAudioEvents.ShowPopupEvent)
            {
                var showPopupEvent = (Events.FVC.NoAudioEvents.ShowPopupEvent) @event;

                // The no-audio branches send the format with each popup show and button click.
                // Only the format-properties button passes 2 as the second argument.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("NoAudioPopup")
                    .WithParameters(new
                    {
                        Format = showPopupEvent.Format,
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.NoAudioEvents.ClickConvertWithAudioOnNoAudioPopupEvent)
            {
                var clickConvertWithAudioOnNoAudioPopupEvent = (Events.FVC.NoAudioEvents.ClickConvertWithAudioOnNoAudioPopupEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("NoAudioPopupConvertWithAudio")
                    .WithParameters(new
                    {
                        Format = clickConvertWithAudioOnNoAudioPopupEvent.Format,
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.NoAudioEvents.ClickContinueWithoutAudioOnNoAudioPopupEvent)
            {
                var clickContinueWithoutAudioOnNoAudioPopupEvent = (Events.FVC.NoAudioEvents.ClickContinueWithoutAudioOnNoAudioPopupEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("NoAudioPopupContinueWithoutAudio")
                    .WithParameters(new
                    {
                        Format = clickContinueWithoutAudioOnNoAudioPopupEvent.Format,
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.NoAudioEvents.ConvertWithAudioButtonOnFormatPropertiesWindowClickEvent)
            {
                var convertWithAudioButtonOnFormatPropertiesWindowClickEvent = (Events.FVC.NoAudioEvents.ConvertWithAudioButtonOnFormatPropertiesWindowClickEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("FormatPropertiesWindowConvertWithAudioButton")
                    .WithParameters(new
                    {
                        Format = convertWithAudioButtonOnFormatPropertiesWindowClickEvent.Format,
                    }, 2)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.LinkFieldEvents.PasteUrlEvent)
            {
                // The link-field branches send no parameters. Whether a link was present is
                // encoded in the label (WithLink or WithoutLink), because these events are only
                // type-tested, not read.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("LinkFieldPasteURL")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.LinkFieldEvents.DownloadWithLinkEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("LinkFieldDownloadWithLink")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.LinkFieldEvents.DownloadWithoutLinkEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("LinkFieldDownloadWithoutLink")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.LinkFieldEvents.PressEnterDownloadWithLinkEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("LinkFieldEnterWithLink")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.LinkFieldEvents.PressEnterDownloadWithoutLinkEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("LinkFieldEnterWithoutLink")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.LinkFieldEvents.LinkFieldClearEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("LinkFieldClear")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.LinkFieldEvents.NotActivatedFormatsAreaEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("NotActivatedFormatsArea")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.ShowProtectedVideoPopup)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("ProtectedVideoPopup")
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.EmailCollectingSoft.GoogleLogin)
            {
                var googleLogin = (Events.FVC.SplitTests.EmailCollectingSoft.GoogleLogin) @event;

                // Auth is fixed for each login type. Email is with_email when EmailCollected is
                // true and without_email otherwise. The Facebook branch follows the same rule.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Startup_collecting_email")
                    .WithParameters(new
                    {
                        Auth = "google_login",
                        Email = googleLogin.EmailCollected ? "with_email" : "without_email"
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.EmailCollectingSoft.FacebookLogin)
            {
                var facebookLogin = (Events.FVC.SplitTests.EmailCollectingSoft.FacebookLogin) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Startup_collecting_email")
                    .WithParameters(new
                    {
                        Auth = "facebook_login",
                        Email = facebookLogin.EmailCollected ? "with_email" : "without_email"
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.SplitTests.EmailCollectingSoft.EmailLogin)
            {
                // The event is not read. An e-mail login always reports with_email.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Startup_collecting_email")
                    .WithParameters(new
                    {
                        Auth = "user_email",
                        Email = "with_email"
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.Editor.SubtitlesPackComingSoonCommand ||
                @event is Events.FVC.Editor.RedoCommand ||
                @event is Events.FVC.Editor.FlipHorCommand ||
                @event is Events.FVC.Editor.FlipVerCommand ||
                @event is Events.FVC.Editor.UndoSelectCommand ||
                @event is Events.FVC.Editor.StepBegin ||
                @event is Events.FVC.Editor.StepEnd ||
                @event is Events.FVC.Editor.SetPlaybackPositionCommand ||
                @event is Events.FVC.Editor.Play ||
                @event is Events.FVC.Editor.OpenWindow ||
                @event is Events.FVC.Editor.CloseWindow ||
                @event is Events.FVC.Editor.CancelCommand ||
                @event is Events.FVC.Editor.DeleteIntervalCommand ||
                @event is Events.FVC.Editor.EndCutCommand ||
                @event is Events.FVC.Editor.StartCutCommand ||
                @event is Events.FVC.Editor.Pause ||
                @event is Events.FVC.Editor.SceneSearchStart ||
                @event is Events.FVC.Editor.SceneSearchStop ||
                @event is Events.FVC.Editor.RotateRightCommand ||
                @event is Events.FVC.Editor.RotateLeftCommand ||
                @event is Events.FVC.Editor.ToEndCutCommand ||
                @event is Events.FVC.Editor.ToStartCutCommand ||
                @event is Events.FVC.Editor.UndoCommand ||
                @event is Events.FVC.Editor.Mute ||
                @event is Events.FVC.Editor.Stop)
            {
                // Each editor command listed in the condition is sent at most once per unique key
                // for this instance's life, with a name built from its type by CreateNameByType
                // and no label. The cast to IUniqueKeyEvent throws InvalidCastException for any
                // listed type that does not implement that interface.
                SendFunnelEventOnce((Events.IUniqueKeyEvent) @event,
                    FunnelEventBuilder.Create(_userId, _sessionId, _application)
                        .WithName(CreateNameByType(@event))
                        .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVC.Editor.OkCommand)
            {
                var okCommand = (Events.FVC.Editor.OkCommand)@event;
                // Handled apart from the other editor commands only to add Action as the label.
                // Deduplication uses the unique key alone, so two OkCommands with the same key but
                // different actions send only the first.
                SendFunnelEventOnce((Events.IUniqueKeyEvent) @event,
                    FunnelEventBuilder.Create(_userId, _sessionId, _application)
                        .WithName(CreateNameByType(okCommand))
                        .WithLabel(okCommand.Action)
                        .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVD.PremiumPack.FvdShowOfferEvent)
            {
                // The FVD offer branches send constant parameters. The pack name (Premium or
                // RemoveBranding) is the only difference between the two.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("Purchase offer")
                    .WithParameters(new
                    {
                        PackName = "Premium"
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVD.PremiumPack.FvdShowRemoveBrandingOfferEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show")
                    .WithLabel("Purchase offer")
                    .WithParameters(new
                        {
                            PackName = "RemoveBranding"
                        })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVD.PremiumPack.FvdClickPayOnPaymentButtonEvent)
            {
                // Copies the three values into locals and sends them under the label "Payment
                // system", with no string formatting, so null values stay null.
                var fvdClickPayOnPaymentButtonEvent = (Events.FVD.PremiumPack.FvdClickPayOnPaymentButtonEvent) @event;
                var packName = fvdClickPayOnPaymentButtonEvent.PackName;
                var paySystem = fvdClickPayOnPaymentButtonEvent.PaySystem;
                var paymentType = fvdClickPayOnPaymentButtonEvent.PaymentType;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Click")
                    .WithLabel("Payment system")
                    .WithParameters(new
                    {
                        PackName = packName, 
                        PaymentType = paymentType, 
                        PaySystem = paySystem
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVD.FvdStartSessionEvent)
            {
                var startSessionEvent = (Events.FVD.FvdStartSessionEvent) @event;

                // Unlike the FVC start-session branch, elapsed is sent unchanged here, with no
                // backdating to the event's creation time.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Start Session")
                    .WithParameters(startSessionEvent.Parameters)
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVD.FvdCloseApplicationEvent)
            {
                // Uses the same name and flags as the FVC close branch: immediate and synchronous.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Close Application")
                    .WithElapsedTime(elapsed), true, true);
            }
            else if (@event is Events.FVD.AddUrlToDownloadEvent)
            {
                var eventAddUrl = (Events.FVD.AddUrlToDownloadEvent) @event;
                // IsValidLink is nullable. When it is null the event is dropped while Send still
                // returns true. Otherwise true is sent as 1 and false as 0, with the URL and video
                // count.
                if (!eventAddUrl.IsValidLink.HasValue)
                    return true;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Add link")
                    .WithParameters(new
                    {
                        IsValidLink = eventAddUrl.IsValidLink.Value ? 1 : 0,
                        Link = eventAddUrl.Url,
                        VideoCount = eventAddUrl.VideoCount
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVD.StartDownloadEvent)
            {
                var eventStartDownload = (Events.FVD.StartDownloadEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Start video download")
                    .WithParameters(new
                    {
                        eventStartDownload.Format,
                        eventStartDownload.Size,
                        eventStartDownload.Duration,
                        eventStartDownload.VideoQuality
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVD.FvdVideoDownloadEvent)
            {
                var eventDownload = (Events.FVD.FvdVideoDownloadEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Video download")
                    .WithParameters(new
                    {
                        eventDownload.Format,
                        eventDownload.Size,
                        eventDownload.Duration,
                        eventDownload.VideoQuality
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVD.StartPlaylistDownloadEvent)
            {
                var eventStartPlaylist = (Events.FVD.StartPlaylistDownloadEvent) @event;

                // The playlist branches send the same four fields as single-video downloads plus
                // CountVideo, under the names "Start playlist download" and "Playlist download".
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Start playlist download")
                    .WithParameters(new
                    {
                        eventStartPlaylist.Format,
                        eventStartPlaylist.Size,
                        eventStartPlaylist.Duration,
                        eventStartPlaylist.VideoQuality,
                        eventStartPlaylist.CountVideo
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FVD.StopPlaylistDownloadEvent)
            {
                var eventStopPlaylist = (Events.FVD.StopPlaylistDownloadEvent) @event;

                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Playlist download")
                    .WithParameters(new
                    {
                        eventStopPlaylist.Format,
                        eventStopPlaylist.Size,
                        eventStopPlaylist.Duration,
                        eventStopPlaylist.VideoQuality,
                        eventStopPlaylist.CountVideo
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FAC.InfinitePackShowOfferEvent)
            {
                var fac = (Events.FAC.InfinitePackShowOfferEvent) @event;

                // Uses a lowercase label key, unlike the FVC offer branch. A pack named Basic
                // gives "Offer::Basic", with no Forced suffix.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Show offer")
                    .WithParameters(new
                    {
                        label = string.Format("Offer::{0}", fac.PackName),
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FAC.InfinitePackPayPalOneYearClickEvent)
            {
                // The two FAC click branches send fixed values and differ only in Pack, OneYear or
                // Unlimited, so the event objects themselves are not read.
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Execute command")
                    .WithParameters(new
                    {
                        label = "Click button::Infinite",
                        PaymentSystem = "PP",
                        Pack = "OneYear",
                    })
                    .WithElapsedTime(elapsed));
            }
            else if (@event is Events.FAC.InfinitePackPayPalUnlimitedClickEvent)
            {
                SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                    .WithName("Execute command")
                    .WithParameters(new
                    {
                        label = "Click button::Infinite",
                        PaymentSystem = "PP",
                        Pack = "Unlimited",
                    })
                    .WithElapsedTime(elapsed));
            }
            else
            {
                // No branch matched, so nothing is sent and the caller learns that this sender did
                // not handle the event.
                return false;
            }

            // Reached by every branch that did not return early, whether or not it sent anything.
            return true;
        }

        /// <summary>
        /// Returns an ExpandoObject typed as object so that members can be left out. Label,
        /// PaymentSystem, Pack and Features are always set. Location is set only when not null, and
        /// PaymentSessionId only when ParamId is not Guid.Empty. Example: pack Basic with an empty
        /// ParamId and no location gives Label "Click button::Basic" plus PaymentSystem, Pack and
        /// Features.
        /// </summary>
        private object CreateParameters(Events.FVC.ClickPaymentButtonEvent clickPaymentButtonEvent)
        {
            dynamic parameters = new System.Dynamic.ExpandoObject();
            parameters.Label = string.Format("Click button::{0}", clickPaymentButtonEvent.PackName);
            parameters.PaymentSystem = clickPaymentButtonEvent.PaymentSystem;
            // The offer type is sent under the key Pack, not OfferType.
            parameters.Pack = clickPaymentButtonEvent.OfferType;
            parameters.Features = clickPaymentButtonEvent.Features;
            if (clickPaymentButtonEvent.Location != null)
                parameters.Location = clickPaymentButtonEvent.Location;
            // ParamId becomes a string through Guid.ToString(), the 36-character form with
            // hyphens. An all-empty id is treated as absent.
            if(clickPaymentButtonEvent.ParamId != Guid.Empty)
                parameters.PaymentSessionId = clickPaymentButtonEvent.ParamId.ToString();
            return parameters;
        }

        /// <summary>
        /// Maps a main-window event to a Click label and optional parameters by testing its type
        /// top to bottom. The first match sets the label, and param stays null unless that branch
        /// sets it. An event that matches no test returns without sending. Every labelled case
        /// reaches one shared SendEvent call at the bottom.
        /// </summary>
        private void SendMainWindowEvent(
            Events.FVC.MainWindowEvents.MainWindowEvents.BaseEvent @event,
            long elapsed)
        {
            string label;
            // Starts as null, so menu and top-button cases, which set only a label, pass null to
            // WithParameters.
            object param = null;

            // Menu items use labels of the form Menu, then the menu, then the item:
            // MenuFile.AddDvd gives "MenuFileAddDVD". A menu type itself gives only the menu name,
            // such as "MenuFile".
            if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuFile)
            {
                label = "MenuFile";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuFile.
                AddVideo)
            {
                label = "MenuFileAddVideo";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuFile.
                AddAudio)
            {
                label = "MenuFileAddAudio";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuFile.
                AddDvd)
            {
                label = "MenuFileAddDVD";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuFile.
                AddPhoto)
            {
                label = "MenuFileAddPhoto";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuFile.
                SaveProject)
            {
                label = "MenuFileSaveProject";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuFile.
                LoadProject)
            {
                label = "MenuFileLoadProject";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuFile.
                Options)
            {
                label = "MenuFileOptions";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuFile.
                Exit)
            {
                label = "MenuFileExit";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuEdit)
            {
                label = "MenuEdit";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuEdit.
                Edit)
            {
                label = "MenuEditEdit";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuEdit.
                Paste)
            {
                label = "MenuEditPaste";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuEdit.
                Remove)
            {
                label = "MenuEditRemove";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuEdit.
                RemoveAll)
            {
                label = "MenuEditRemoveAll";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuConvert)
            {
                label = "MenuConvert";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuActivateKey)
            {
                label = "MenuActivateKey";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuHelp)
            {
                label = "MenuHelp";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuHelp.
                IntroVideo)
            {
                label = "MenuHelpIntroVideo";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuHelp.
                SupportedFormats)
            {
                label = "MenuHelpSupportedFormats";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuHelp.
                SupportedSites)
            {
                label = "MenuHelpSupportedSites";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuHelp.
                VersionHistory)
            {
                label = "MenuHelpVersionHistory";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuHelp.
                RemoveBranding)
            {
                label = "MenuHelpRemoveBranding";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuHelp.
                GetMegaPack)
            {
                label = "MenuHelpGetMegaPack";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuHelp.
                About)
            {
                label = "MenuHelpAbout";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuHelp.
                PaymentSettings)
            {
                label = "MenuPaymentSettings";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                MenuDonate)
            {
                label = "MenuDonate";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                PromotionPicture)
            {
                // The promotion picture sends only a label. The Promotion branch below adds a pack
                // name.
                label = "MainWindowPromotionPicture"; 
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                Promotion)
            {
                var promotion = (Events.
					FVC.
					MainWindowEvents.
					MainWindowEvents.
					Promotion)@event;

                label = "MainWindowPromotion";

                // Maps the promotion Type to a PackName string. Some cases send a shorter string
                // than the member name, such as FVD for VideoDownloader. A Type with no case
                // leaves param null, so the Click is still sent with label MainWindowPromotion and
                // no pack name.
                switch (promotion.Type)
                {
                    case Events.
                        FVC.
                        MainWindowEvents.
                        PromotionType.
                        MegaPack:
                        param = new { PackName = "MegaPack" };
                        break;

                    case Events.
                        FVC.
                        MainWindowEvents.
                        PromotionType.
                        GoldPack:
                        param = new { PackName = "GoldPack" };
                        break;
                         
                    case Events.
                        FVC.
                        MainWindowEvents.
                        PromotionType.
                        SubtitlesPack:
                        param = new { PackName = "SubtitlesPack" };
                        break;
                    
                    case Events.
                        FVC.
                        MainWindowEvents.
                        PromotionType.
                        SuperSale:
                        param = new { PackName = "SuperSale" };
                        break;

                    case Events.
                        FVC.
                        MainWindowEvents.
                        PromotionType.
                        VideoDownloader:
                        param = new { PackName = "FVD" };
                        break;

                    case Events.
                        FVC.
                        MainWindowEvents.
                        PromotionType.
                        AudioConverter:
                        param = new { PackName = "FAC" };
                        break;

                    case Events.
                        FVC.
                        MainWindowEvents.
                        PromotionType.
                        YouTubeToMp3Boom:
                        param = new { PackName = "FYB" };
                        break;

                    case Events.
                        FVC.
                        MainWindowEvents.
                        PromotionType.
                        MusicBox:
                        param = new { PackName = "FMB" };
                        break;

                    case Events.
                        FVC.
                        MainWindowEvents.
                        PromotionType.
                        SocialFacebook:
                        param = new { PackName = "SocialFacebook" };
                        break;

                    case Events.
                        FVC.
                        MainWindowEvents.
                        PromotionType.
                        SocialYoutube:
                        param = new { PackName = "SocialYoutube" };
                        break;
                }
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                TopButtons.
                AddVideo)
            {
                // Top-button labels start with MainWindow, which keeps them apart from the same
                // actions in the File menu: MainWindowAddVideo versus MenuFileAddVideo.
                label = "MainWindowAddVideo";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                TopButtons.
                AddAudio)
            {
                label = "MainWindowAddAudio";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                TopButtons.
                AddDvd)
            {
                label = "MainWindowAddDVD";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                TopButtons.
                AddPhoto)
            {
                label = "MainWindowAddPhoto";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                TopButtons.
                PasteUrl)
            {
                label = "MainWindowPasteURL";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                TopButtons.
                DravotoCom)
            {
                label = "MainWindowDravotoCom";
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                BottomButtonsBar.
                FormatClick)
            {
                // Format click and add-to-favorites are the only button cases that carry a Format
                // parameter, copied from the event.
                var formatClick = (Events.
					FVC.
					MainWindowEvents.
					MainWindowEvents.
					BottomButtonsBar.
					FormatClick)@event;

                label = "MainWindowToFormat";
                param = new { Format = formatClick.Format };
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                BottomButtonsBar.
                AddToFavorites)
            {
                var addToFavorites = (Events.
					FVC.
					MainWindowEvents.
					MainWindowEvents.
					BottomButtonsBar.
					AddToFavorites)@event;

                label = "MainWindowAddFormatToFavorites";
                param = new { Format = addToFavorites.Format };
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                BottomButtonsBar.
                LeftScrollButton)
            {
                // Both scroll buttons send the same label, MainWindowScroll. They are told apart
                // only by the Direction value that each event carries.
                var leftScrollButtonClick = (Events.
					FVC.
					MainWindowEvents.
					MainWindowEvents.
					BottomButtonsBar.
					LeftScrollButton)@event;

                label = "MainWindowScroll";
                param = new { Direction = leftScrollButtonClick.Direction };
            }
            else if (@event is Events.
                FVC.
                MainWindowEvents.
                MainWindowEvents.
                BottomButtonsBar.
                RightScrollButton)
            {
                var rightScrollButton = (Events.
					FVC.
					MainWindowEvents.
					MainWindowEvents.
					BottomButtonsBar.
					RightScrollButton)@event;

                label = "MainWindowScroll";
                param = new { Direction = rightScrollButton.Direction };
            }
            else
            {
                // Unknown main-window event: nothing is sent, although Send still returns true for
                // it.
                return;
            }

            // The single send point for every labelled main-window event. The name is always Click
            // and no send flags are set.
            SendEvent(FunnelEventBuilder.Create(_userId, _sessionId, _application)
                .WithName("Click")
                .WithLabel(label)
                .WithParameters(param)
                .WithElapsedTime(elapsed));
        }

        /// <summary>
        /// The only path to the accumulative sender. Both flags default to false. Only the
        /// application-opened branch sets sendRightNow alone, and the two close branches and the
        /// crash branch set both. Callers pass a FunnelEventBuilder here, so the builder is
        /// accepted where a FunnelEvent is expected.
        /// </summary>
        private void SendEvent(FunnelEvent @event, bool sendRightNow = false, bool sendSynchronously = false)
        {
            _accumulativeHttpSender.Send(@event, sendRightNow, sendSynchronously);
        }

        /// <summary>
        /// Builds an event name from the runtime type: the simple name of the declaring type, if
        /// the type is nested, followed by the type's own name. A type Play nested in a class
        /// Player gives "PlayerPlay", and a top-level Stop gives "Stop". Only one level of nesting
        /// is used, so A.B.C gives "BC".
        /// </summary>
        private string CreateNameByType(object obj)
        {
            var objType = obj.GetType();
            var parentTypeName = objType.DeclaringType != null ? objType.DeclaringType.Name  : string.Empty;
            return parentTypeName + objType.Name;
        }

        /// <summary>
        /// Deduplicates by UniqueKey: a key already in _eventHashes is skipped silently. The key is
        /// recorded only after SendEvent returns, so if sending throws, the key stays absent and a
        /// later event with the same key is sent again. Events with equal keys count as duplicates
        /// even if their names or labels differ. Uses the default send flags.
        /// </summary>
        private void SendFunnelEventOnce(Events.IUniqueKeyEvent uniqueEvent, FunnelEventBuilder funnelEventBuilder)
        {
            var uniqueKey = uniqueEvent.UniqueKey;
            if (_eventHashes.Contains(uniqueKey))
                return;

            SendEvent(funnelEventBuilder);
            _eventHashes.Add(uniqueKey);
        }
    }
}
