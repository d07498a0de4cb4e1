using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Analytics.Common;
using Analytics.Events.FVC;
using Analytics.Funnels;
using Analytics.UserBehaviour;
using Xunit;

namespace Analytics.Tests
{
    /// <summary>
    /// A FunnelEventSender joined to a real AccumulativeHttpSender that posts to an HttpListener on
    /// a free port of 127.0.0.1; the timer always reads 10000 ms.
    /// </summary>
    public sealed class Funnel : IDisposable
    {
        public const long Elapsed = 10000;
        private readonly HttpListener _listener = new HttpListener();
        private readonly BlockingCollection<JsonElement[]> _posts = new BlockingCollection<JsonElement[]>();

        /// <summary>
        /// While reset, the collector holds back its answers.
        /// </summary>
        public readonly ManualResetEventSlim Answering = new ManualResetEventSlim(true);
        public readonly FunnelEventSender Sender;

        public Funnel(int eventsToAccumulate = 100)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint) probe.LocalEndpoint).Port);
            probe.Stop();
            _listener.Prefixes.Add(url);
            _listener.Start();
            Task.Run(() => Listen());
            Sender = new FunnelEventSender(new AccumulativeHttpSender(url, eventsToAccumulate), "user", "session",
                "app", new FixedTimer());
        }

        /// <summary>
        /// Sends the events, then Close Application, whose synchronous post carries all that has
        /// accumulated; gives the events posted before Close Application.
        /// </summary>
        public JsonElement[] Report(params IEvent[] events)
        {
            foreach (var @event in events)
                Sender.Send(@event);
            Sender.Send(new CloseApplicationEvent());
            var post = PostedNow();
            Assert.Equal("Close Application", post.Last().GetProperty("Name").GetString());
            return post.Take(post.Length - 1).ToArray();
        }

        /// <summary>
        /// The next post, waiting for it up to five seconds.
        /// </summary>
        public JsonElement[] NextPost()
        {
            JsonElement[] post;
            Assert.True(_posts.TryTake(out post, 5000), "nothing was posted");
            return post;
        }

        /// <summary>
        /// The post that has already arrived, without waiting.
        /// </summary>
        public JsonElement[] PostedNow()
        {
            JsonElement[] post;
            Assert.True(_posts.TryTake(out post), "nothing had been posted yet");
            return post;
        }

        public int PostCount
        {
            get { return _posts.Count; }
        }

        /// <summary>
        /// Name, label, parameters as JSON and their version, as the test expects them.
        /// </summary>
        public static string Expect(string name, string label, object parameters, int version)
        {
            return string.Format("{0}|{1}|{2}|{3}", name, label, JsonSerializer.Serialize(parameters), version);
        }

        /// <summary>
        /// Name, label, parameters as JSON and their version, as they were posted.
        /// </summary>
        public static string Describe(JsonElement @event)
        {
            return string.Format("{0}|{1}|{2}|{3}", @event.GetProperty("Name").GetString(),
                @event.GetProperty("Label").GetString(), @event.GetProperty("Parameters").GetRawText(),
                @event.GetProperty("ParametersVersion").GetInt32());
        }

        public static string[] Describe(JsonElement[] events)
        {
            return events.Select(Describe).ToArray();
        }

        public void Dispose()
        {
            Answering.Set();
            _listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                using (var reader = new StreamReader(context.Request.InputStream))
                using (var document = JsonDocument.Parse(reader.ReadToEnd()))
                    _posts.Add(document.RootElement.EnumerateArray().Select(e => e.Clone()).ToArray());
                Answering.Wait();
                context.Response.Close();
            }
        }

        private class FixedTimer : IElapsedTimer
        {
            public long GetElapsedMillis()
            {
                return Elapsed;
            }
        }
    }
}
