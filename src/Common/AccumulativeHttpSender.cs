using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Analytics.Funnels;

namespace Analytics.Common
{
    /// <summary>
    /// Accumulates funnel events and posts them to the analytics collector as one JSON array,
    /// once the given count is reached or when an event asks to be sent right now.
    /// </summary>
    public class AccumulativeHttpSender
    {
        private static readonly HttpClient HttpClient = new HttpClient();
        private readonly object _lock = new object();
        private readonly string _url;
        private readonly int _eventsToAccumulate;
        private List<FunnelEvent> _events = new List<FunnelEvent>();

        public AccumulativeHttpSender(string url, int eventsToAccumulate)
        {
            _url = url;
            _eventsToAccumulate = eventsToAccumulate;
        }

        /// <summary>
        /// Adds the event to the accumulated ones and posts them all when it is time. With
        /// sendSynchronously the call returns only after the collector has answered the post;
        /// otherwise the post goes on in the background.
        /// </summary>
        public void Send(FunnelEvent @event, bool sendRightNow, bool sendSynchronously)
        {
            List<FunnelEvent> events;
            lock (_lock)
            {
                _events.Add(@event);
                if (!sendRightNow && _events.Count < _eventsToAccumulate)
                    return;

                events = _events;
                _events = new List<FunnelEvent>();
            }

            var post = Post(events);
            if (sendSynchronously)
                post.GetAwaiter().GetResult();
        }

        private async Task Post(List<FunnelEvent> events)
        {
            var content = new StringContent(JsonSerializer.Serialize(events), Encoding.UTF8, "application/json");
            var response = await HttpClient.PostAsync(_url, content).ConfigureAwait(false);
            response.Dispose();
        }
    }
}
