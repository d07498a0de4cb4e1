/*
 * Sends six sample events through one FunnelEventSender and prints what each Send call returns,
 * all under user "user-1", session "session-1" and application "Example". The
 * AccumulativeHttpSender underneath collects up to 10 events before it posts on its own.
 */
using System;
using Analytics.Common;
using Analytics.Events.Common;
using Analytics.Events.FVC;
using Analytics.Events.FVC.MainWindowEvents;
using Analytics.Events.FVD;
using Analytics.Funnels;

namespace Example
{
    /// <summary>
    /// Sends a few application events through FunnelEventSender to the collector at the URL given
    /// as the first argument (default http://127.0.0.1:5080/).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The collector URL comes from the first argument only; any further arguments are
            // ignored.
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            // The ElapsedTimer starts counting when it is constructed here, so elapsed times are
            // measured from this line.
            var sender = new FunnelEventSender(new AccumulativeHttpSender(url, 10), "user-1", "session-1",
                "Example", new ElapsedTimer());

            Console.WriteLine(string.Format("Open Application: {0}",
                sender.Send(new ApplicationOpenedEvent { Label = "FirstRun", Parameters = new { Version = "1.0" }, ParametersVersion = 2 })));
            Console.WriteLine(string.Format("Start Session: {0}",
                sender.Send(new FvcStartSessionEvent { Parameters = new { Language = "en" } })));
            Console.WriteLine(string.Format("Format click: {0}",
                sender.Send(new MainWindowEvents.BottomButtonsBar.FormatClick { Format = "MP4" })));
            Console.WriteLine(string.Format("Add item: {0}",
                sender.Send(new ItemAddedSuccessEvent
                {
                    Type = AddedItemType.Url,
                    ItemUrl = new Uri("https://videos.example.org/watch?v=42"),
                    Source = AddedItemSource.LinkField
                })));
            // IsValidLink is not set here, so it stays null, and VideoCount stays 0.
            Console.WriteLine(string.Format("Add link of unknown validity: {0}",
                sender.Send(new AddUrlToDownloadEvent { Url = "https://videos.example.org/watch?v=43" })));
            // CloseApplicationEvent carries no properties, so the event type alone says what
            // happened.
            Console.WriteLine(string.Format("Close Application: {0}", sender.Send(new CloseApplicationEvent())));
        }
    }
}
