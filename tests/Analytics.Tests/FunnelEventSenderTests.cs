/*
 * Checks how FunnelEventSender turns each application event into a posted name, label, parameters
 * and version, and when it posts. Each test runs it through a Funnel whose AccumulativeHttpSender
 * reaches a local listener. Most tests send a batch through Report, which adds Close Application
 * and reads the one post carrying all that accumulated. Others read single posts with NextPost or
 * PostedNow, or reset Answering to see which sends wait for the collector. Each test makes its own
 * Funnel, with its own listener and port.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Analytics.Events.Common;
using Analytics.Events.FVC;
using Analytics.Events.FVC.MainWindowEvents;
using Analytics.Events.FVC.SplitTests;
using Analytics.Events.FVD;
using Analytics.UserBehaviour;
using Xunit;

namespace Analytics.Tests
{
    public class FunnelEventSenderTests
    {
        [Fact]
        public void SessionLifecycle()
        {
            using (var funnel = new Funnel())
            {
                // Send returns true for a known type; Label, Parameters and ParametersVersion pass
                // through unchanged as First, {"A":1} and 3.
                Assert.True(funnel.Sender.Send(new ApplicationOpenedEvent { Label = "First", Parameters = new { A = 1 }, ParametersVersion = 3 }));
                // Open Application is expected in a post of its own, with no Close Application
                // after it, though this Funnel accumulates up to 100 events.
                var opened = Assert.Single(funnel.NextPost());
                Assert.Equal(Funnel.Expect("Open Application", "First", new { A = 1 }, 3), Funnel.Describe(opened));
                // UserId, SessionId and Application are the user, session and app that Funnel
                // gives the sender, and ElapsedTime is the FixedTimer's 10000.
                Assert.Equal("user", opened.GetProperty("UserId").GetString());
                Assert.Equal("session", opened.GetProperty("SessionId").GetString());
                Assert.Equal("app", opened.GetProperty("Application").GetString());
                Assert.Equal(Funnel.Elapsed, opened.GetProperty("ElapsedTime").GetInt64());

                var start = new FvcStartSessionEvent { Parameters = new { B = 2 } };
                // The event is made 300 ms before it is sent, so the range below can check that
                // its age is taken off the timer's reading.
                Thread.Sleep(300);
                var session = funnel.Report(start);
                // Start Session keeps the given parameters, has no label and gets version 1 though
                // none was set.
                Assert.Equal(new[] { Funnel.Expect("Start Session", null, new { B = 2 }, 1) }, Funnel.Describe(session));
                // ElapsedTime must lie between 8000 and 9700: 10000 less an age of at least the
                // 300 ms slept, with up to 2000 ms allowed for a slow run.
                Assert.InRange(session[0].GetProperty("ElapsedTime").GetInt64(), Funnel.Elapsed - 2000, Funnel.Elapsed - 300);

                // FvdCloseApplicationEvent posts the same Close Application, with null parameters
                // and version 0; PostedNow does not wait, so the post has arrived when Send
                // returns.
                funnel.Sender.Send(new FvdCloseApplicationEvent());
                Assert.Equal(new[] { Funnel.Expect("Close Application", null, null, 0) }, Funnel.Describe(funnel.PostedNow()));
                // A crash is posted at once too, its Message under the lower-case key message.
                funnel.Sender.Send(new CrashSessionEvent { Message = "boom" });
                Assert.Equal(new[] { Funnel.Expect("Crash Application", null, new { message = "boom" }, 1) },
                    Funnel.Describe(funnel.PostedNow()));
            }
        }

        [Fact]
        public void Downloads()
        {
            using (var funnel = new Funnel())
            {
                // Eight events, fewer than the 100 accumulated, so all arrive in order in the one
                // post Close Application sends.
                var posted = funnel.Report(
                    new FvcStartVideoDownloadEvent { Format = "mp4", Size = 10, Duration = 20, VideoQuality = "720p" },
                    new FvcFinishVideoDownloadEvent { Format = "avi", Size = 11, Duration = 21, VideoQuality = "1080p" },
                    new StartDownloadEvent { Format = "mkv", Size = 12, Duration = 22, VideoQuality = "480p" },
                    new FvdVideoDownloadEvent { Format = "flv", Size = 13, Duration = 23, VideoQuality = "360p" },
                    new StartPlaylistDownloadEvent { Format = "mp3", Size = 14, Duration = 24, VideoQuality = "hd", CountVideo = 5 },
                    new StopPlaylistDownloadEvent { Format = "ogg", Size = 15, Duration = 25, VideoQuality = "sd", CountVideo = 6 },
                    new AddUrlToDownloadEvent { IsValidLink = true, Url = "https://a.example/1", VideoCount = 1 },
                    new AddUrlToDownloadEvent { IsValidLink = false, Url = "nonsense", VideoCount = 0 });

                // Types share names: both start types give Start video download, finish and
                // FvdVideoDownload give Video download. AddUrlToDownloadEvent posts IsValidLink as
                // 1 or 0 and Url as Link.
                Assert.Equal(new[]
                {
                    Funnel.Expect("Start video download", null, new { Format = "mp4", Size = 10, Duration = 20, VideoQuality = "720p" }, 1),
                    Funnel.Expect("Video download", null, new { Format = "avi", Size = 11, Duration = 21, VideoQuality = "1080p" }, 1),
                    Funnel.Expect("Start video download", null, new { Format = "mkv", Size = 12, Duration = 22, VideoQuality = "480p" }, 1),
                    Funnel.Expect("Video download", null, new { Format = "flv", Size = 13, Duration = 23, VideoQuality = "360p" }, 1),
                    Funnel.Expect("Start playlist download", null,
                        new { Format = "mp3", Size = 14, Duration = 24, VideoQuality = "hd", CountVideo = 5 }, 1),
                    Funnel.Expect("Playlist download", null,
                        new { Format = "ogg", Size = 15, Duration = 25, VideoQuality = "sd", CountVideo = 6 }, 1),
                    Funnel.Expect("Add link", null, new { IsValidLink = 1, Link = "https://a.example/1", VideoCount = 1 }, 1),
                    Funnel.Expect("Add link", null, new { IsValidLink = 0, Link = "nonsense", VideoCount = 0 }, 1)
                }, Funnel.Describe(posted));
            }
        }

        [Fact]
        public void PurchaseFunnel()
        {
            // A fixed Guid, so the posted PaymentSessionId can be compared as its lower-case
            // hyphenated text.
            var session = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e");
            using (var funnel = new Funnel())
            {
                var posted = funnel.Report(
                    new ShowPackOfferEvent { PackName = "X", IsForced = true, Features = "hd" },
                    new ShowPackOfferEvent { PackName = "Y", Features = "4k", Location = "Menu" },
                    new ClickPaymentButtonEvent { PackName = "Gold", PaymentSystem = "PP", OfferType = "Year", Features = "hd", ParamId = Guid.Empty },
                    new ClickPaymentButtonEvent { PackName = "Gold", PaymentSystem = "CC", OfferType = "Life", Features = "hd", Location = "Offer", ParamId = session },
                    new FvcInApp.StartLoadingEvent { PackName = "Gold", PaymentSystemTwoLetters = "PP", OfferType = "Year", Location = "Menu" },
                    new SuccessInAppLoadingEvent { PackType = "Gold", PaymentSystemTwoLetters = "PP", OfferType = "Year", Location = "Menu", PaymentSessionId = "s1", Duration = 40 },
                    new FailureInAppLoadingEvent { PackType = "Gold", PaymentSystemTwoLetters = "PP", OfferType = "Year", Location = "Menu", PaymentSessionId = "s2", Duration = 50, Type = "Timeout" },
                    new FvcInApp.CloseEvent { DuringLoading = true, DurationInMilliseconds = 60, PaymentSystem = "PP", OfferType = "Year", PaymentSessionId = "s3", PurchaseFormSource = "Menu" });

                // Show offer labels as Offer:: plus PackName, adding Forced when IsForced, and
                // leaves out a null Location. Click button posts OfferType as Pack and omits
                // PaymentSessionId when ParamId is Guid.Empty. Loading events put the pack into
                // Label as Click button::Gold and PaymentSystemTwoLetters into PaymentSystem; the
                // close event takes the label CheckoutDuringLoading from DuringLoading being true.
                Assert.Equal(new[]
                {
                    Funnel.Expect("Show offer", null, new { Label = "Offer::XForced", Features = "hd" }, 2),
                    Funnel.Expect("Show offer", null, new { Label = "Offer::Y", Features = "4k", Location = "Menu" }, 2),
                    Funnel.Expect("Execute command", null, new { Label = "Click button::Gold", PaymentSystem = "PP", Pack = "Year", Features = "hd" }, 2),
                    Funnel.Expect("Execute command", null, new
                    {
                        Label = "Click button::Gold", PaymentSystem = "CC", Pack = "Life", Features = "hd", Location = "Offer",
                        PaymentSessionId = "0f8fad5b-d9cb-469f-a165-70867728950e"
                    }, 2),
                    Funnel.Expect("Start", "CheckoutLoading", new { Label = "Click button::Gold", PaymentSystem = "PP", OfferType = "Year", Location = "Menu" }, 1),
                    Funnel.Expect("Show Checkout", null, new
                    {
                        Label = "Click button::Gold", PaymentSystem = "PP", OfferType = "Year", Location = "Menu", PaymentSessionId = "s1", Duration = 40
                    }, 1),
                    Funnel.Expect("Open", "CheckoutFail", new
                    {
                        Label = "Click button::Gold", PaymentSystem = "PP", OfferType = "Year", Location = "Menu", PaymentSessionId = "s2", Duration = 50,
                        Type = "Timeout"
                    }, 1),
                    Funnel.Expect("Close", "CheckoutDuringLoading", new
                    {
                        PaymentSystem = "PP", OfferType = "Year", DurationInMilliseconds = 60, PaymentSessionId = "s3", PurchaseFormSource = "Menu"
                    }, 1)
                }, Funnel.Describe(posted));
            }
        }

        [Fact]
        public void AddingItems()
        {
            using (var funnel = new Funnel())
            {
                // The first URL has an upper-case host, a port and a space, and FileId is only a
                // blank, to show how they are normalised below.
                var posted = funnel.Report(
                    new ItemAddedSuccessEvent
                    {
                        Type = AddedItemType.Url, FileId = " ", ItemUrl = new Uri("https://Videos.Example.org:8080/a b?x=1"),
                        Source = AddedItemSource.LinkField
                    },
                    new ItemAddedSuccessEvent { Type = AddedItemType.Video, FileId = "f1", Source = AddedItemSource.Menu },
                    new UnsupportedVideoAddedSuccessEvent { Type = AddedItemType.Video, FileId = "f2", Source = AddedItemSource.TopButtons },
                    new ItemAddedFailedEvent { Type = AddedItemType.Url, Domain = "bad.example", ItemUrl = "https://bad.example/x" },
                    new ItemAddedFailedEvent { Type = AddedItemType.Audio, FileId = "f3", Domain = "ignored", ItemUrl = "ignored" });

                // Source becomes the label. A Url item posts the lower-cased host as Domain, the
                // URL with host lower-cased and space escaped, and drops the blank FileId. A Video
                // item posts only FileId. An unsupported video adds Format hd at version 5. A
                // failed Audio item leaves out the Domain and ItemUrl it was given.
                Assert.Equal(new[]
                {
                    Funnel.Expect("Add item", "LinkField", new { Type = "Url", Domain = "videos.example.org", Url = "https://videos.example.org:8080/a%20b?x=1" }, 4),
                    Funnel.Expect("Add item", "Menu", new { Type = "Video", FileId = "f1" }, 4),
                    Funnel.Expect("Add item", "TopButtons", new { Type = "Video", Format = "hd", FileId = "f2" }, 5),
                    Funnel.Expect("Show", "AddFileErrorNotification", new { Type = "Url", Domain = "bad.example", Url = "https://bad.example/x" }, 4),
                    Funnel.Expect("Show", "AddFileErrorNotification", new { Type = "Audio", FileId = "f3" }, 4)
                }, Funnel.Describe(posted));
            }
        }

        [Fact]
        public void MainWindow()
        {
            using (var funnel = new Funnel())
            {
                var posted = funnel.Report(
                    new MainWindowEvents.MenuFile(),
                    new MainWindowEvents.MenuFile.AddVideo(),
                    new MainWindowEvents.MenuEdit.RemoveAll(),
                    new MainWindowEvents.MenuHelp.PaymentSettings(),
                    new MainWindowEvents.TopButtons.AddDvd(),
                    new MainWindowEvents.Promotion { Type = PromotionType.VideoDownloader },
                    new MainWindowEvents.BottomButtonsBar.FormatClick { Format = "avi" });

                // Labels mostly join the nesting path, but MenuHelp.PaymentSettings gives
                // MenuPaymentSettings and TopButtons.AddDvd gives MainWindowAddDVD;
                // PromotionType.VideoDownloader posts PackName FVD.
                Assert.Equal(new[]
                {
                    Funnel.Expect("Click", "MenuFile", null, 1),
                    Funnel.Expect("Click", "MenuFileAddVideo", null, 1),
                    Funnel.Expect("Click", "MenuEditRemoveAll", null, 1),
                    Funnel.Expect("Click", "MenuPaymentSettings", null, 1),
                    Funnel.Expect("Click", "MainWindowAddDVD", null, 1),
                    Funnel.Expect("Click", "MainWindowPromotion", new { PackName = "FVD" }, 1),
                    Funnel.Expect("Click", "MainWindowToFormat", new { Format = "avi" }, 1)
                }, Funnel.Describe(posted));
            }
        }

        [Fact]
        public void Editor()
        {
            using (var funnel = new Funnel())
            {
                var posted = funnel.Report(new Events.FVC.Editor.Play(), new Events.FVC.Editor.Play(),
                    new Events.FVC.Editor.OkCommand { Action = "Apply" }, new Events.FVC.Editor.Stop(),
                    new Events.FVC.Editor.OkCommand { Action = "Apply" });

                // Only three are posted: each repeat is dropped, even the second OkCommand with
                // Stop between. Action becomes the label, with null parameters and version 0.
                Assert.Equal(new[]
                {
                    Funnel.Expect("EditorPlay", null, null, 0),
                    Funnel.Expect("EditorOkCommand", "Apply", null, 0),
                    Funnel.Expect("EditorStop", null, null, 0)
                }, Funnel.Describe(posted));
            }
        }

        [Fact]
        public void KeyActivationLoginsAndFileInfo()
        {
            using (var funnel = new Funnel())
            {
                var posted = funnel.Report(
                    new ShowInsertKeyWindowEvent(),
                    new InsertKeyWindowWithKeyEvent { LicenseKey = "K-1" },
                    new KeyActivationSuccessWindowShowEvent { LicenseKey = "K-1" },
                    new EmailCollectingSoft.GoogleLogin { EmailCollected = true },
                    new EmailCollectingSoft.FacebookLogin { EmailCollected = false },
                    new EmailCollectingSoft.EmailLogin(),
                    new FileInfoStatisticsReceivedEvents.ReceivedSuccessfullyEvent(),
                    new FileInfoStatisticsReceivedEvents.ReceivedWithFailEvent { AdditionalInfo = "timeout" });

                // EmailCollected maps to with_email or without_email, while EmailLogin gives
                // with_email with no flag set; AdditionalInfo goes under the lower-case key
                // additionalInfo.
                Assert.Equal(new[]
                {
                    Funnel.Expect("Show", "InsertKeyWindow", null, 0),
                    Funnel.Expect("Click", "InsertKeyWindowWithKey", new { LicenseKey = "K-1" }, 1),
                    Funnel.Expect("Show", "KeyActivationSuccessWindow", new { LicenseKey = "K-1" }, 1),
                    Funnel.Expect("Startup_collecting_email", null, new { Auth = "google_login", Email = "with_email" }, 1),
                    Funnel.Expect("Startup_collecting_email", null, new { Auth = "facebook_login", Email = "without_email" }, 1),
                    Funnel.Expect("Startup_collecting_email", null, new { Auth = "user_email", Email = "with_email" }, 1),
                    Funnel.Expect("GetFileInfo", "ReceivedSuccessfully", null, 0),
                    Funnel.Expect("GetFileInfo", "ReceivedWithFail", new { additionalInfo = "timeout" }, 1)
                }, Funnel.Describe(posted));
            }
        }

        [Fact]
        public void EventsThatAreNotReported()
        {
            using (var funnel = new Funnel())
            {
                // Send returns false for this type, which no mapping knows; the three below return
                // true.
                Assert.False(funnel.Sender.Send(new UnknownEvent()));
                Assert.True(funnel.Sender.Send(new FvcInApp.CloseEvent { DuringLoading = false, DurationInMilliseconds = 5 }));
                Assert.True(funnel.Sender.Send(new AddUrlToDownloadEvent { Url = "https://a.example/unchecked" }));
                Assert.True(funnel.Sender.Send(new MainWindowEvents.TopButtons()));

                // The empty Report shows those three were accepted but not posted: the close
                // without loading, the AddUrlToDownloadEvent with IsValidLink never set, and bare
                // TopButtons.
                Assert.Empty(funnel.Report());
            }
        }

        [Fact]
        public async Task Delivery()
        {
            // Three events per post, so the point at which the sender posts can be seen.
            using (var funnel = new Funnel(3))
            {
                funnel.Sender.Send(new ShowInsertKeyWindowEvent());
                funnel.Sender.Send(new KeyActivationProcessStartedEvent());
                Thread.Sleep(300);
                // After two events and 300 ms nothing is posted; the third fills the batch and
                // posts all three in order.
                Assert.Equal(0, funnel.PostCount);
                funnel.Sender.Send(new ShowSurveyAfterOfferEvent());
                Assert.Equal(new[] { "Show|InsertKeyWindow", "Start|KeyActivationProcess", "Show|SurveyAfterOffer" },
                    Array.ConvertAll(funnel.NextPost(), e => e.GetProperty("Name").GetString() + "|" + e.GetProperty("Label").GetString()));

                // One event waits in the batch while the collector is told to hold back its
                // answers.
                funnel.Sender.Send(new CloseSurveyButtonClickedEvent());
                funnel.Answering.Reset();
                var opened = Task.Run(() => funnel.Sender.Send(new ApplicationOpenedEvent()));
                // Open Application finishes within two seconds though unanswered, and its post
                // carries the waiting Close event first.
                Assert.Same(opened, await Task.WhenAny(opened, Task.Delay(2000)));
                Assert.Equal(new[] { "Close", "Open Application" },
                    Array.ConvertAll(funnel.NextPost(), e => e.GetProperty("Name").GetString()));

                var close = Task.Run(() => funnel.Sender.Send(new CloseApplicationEvent()));
                // Close Application is still sending after 500 ms while answers are held, and
                // finishes once Answering is set; its post holds only itself.
                Assert.NotSame(close, await Task.WhenAny(close, Task.Delay(500)));
                funnel.Answering.Set();
                Assert.Same(close, await Task.WhenAny(close, Task.Delay(5000)));
                Assert.Equal("Close Application", Assert.Single(funnel.NextPost()).GetProperty("Name").GetString());
            }
        }

        /// <summary>
        /// An event type with no mapping, used to make Send return false.
        /// </summary>
        private class UnknownEvent : IEvent
        {
        }
    }
}
