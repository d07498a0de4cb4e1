/*
 * Checks that conversion-screen events post their Ffmpeg parameter only when the split tests allow
 * it. It changes split-test state in place between three reports through one Funnel.
 * SplitTests.Get returns objects whose Added and RolledGroup the test writes, so the events stay
 * unchanged and only the posted fields and versions differ.
 */
using Analytics.Events.FVC;
using SplitTesting;
using SplitTesting.Tests;
using Xunit;

namespace Analytics.Tests
{
    /// <summary>
    /// The only tests that set split-test state, which is shared.
    /// </summary>
    public class ConversionScreenTests
    {
        [Fact]
        public void FfmpegFieldFollowsTheSplitTests()
        {
            // All-files stays added and Enabled throughout, so only the main test's state decides
            // each outcome below.
            var main = SplitTests.Get<NewFFmpegMainSplitTest>();
            var allFiles = SplitTests.Get<NewFFmpegAllFilesSplitTest>();
            var window = new ConversionWindowShowEvent { Format = "mp4", ParameterFfmpeg = FfmpegParameter.New, FilesCount = 2 };
            var failed = new ConversionFailedNotificationShowEvent { Format = "mp4", ParameterFfmpeg = FfmpegParameter.New };
            var withoutFfmpeg = new[]
            {
                Funnel.Expect("Show", "ConversionWindow", new { Format = "mp4", Filescount = 2 }, 3),
                Funnel.Expect("Show", "ConversionFailedNotification", new { Format = "mp4" }, 1)
            };

            using (var funnel = new Funnel())
            {
                allFiles.Added = true;
                allFiles.RolledGroup = NewFFmpegAllFilesSplitTest.Groups.Enabled;
                // With main not added, Ffmpeg is dropped even though its group is Enabled, and the
                // versions stay at 3 and 1.
                main.Added = false;
                main.RolledGroup = NewFFmpegMainSplitTest.Groups.Enabled;
                Assert.Equal(withoutFfmpeg, Funnel.Describe(funnel.Report(window, failed)));

                main.Added = true;
                main.RolledGroup = NewFFmpegMainSplitTest.Groups.Control;
                Assert.Equal(withoutFfmpeg, Funnel.Describe(funnel.Report(window, failed)));

                // Only main added and rolled to Enabled adds Ffmpeg New, raising the versions from
                // 3 to 4 and from 1 to 2.
                main.RolledGroup = NewFFmpegMainSplitTest.Groups.Enabled;
                Assert.Equal(new[]
                {
                    Funnel.Expect("Show", "ConversionWindow", new { Format = "mp4", Ffmpeg = "New", Filescount = 2 }, 4),
                    Funnel.Expect("Show", "ConversionFailedNotification", new { Format = "mp4", Ffmpeg = "New" }, 2)
                }, Funnel.Describe(funnel.Report(window, failed)));
            }
        }
    }
}
