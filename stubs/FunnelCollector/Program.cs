// Stand-in for the analytics collector, which can't be had here. It listens on the URL given as
// its first argument (default http://127.0.0.1:5080/), writes each event of every POSTed JSON
// array as one line of JSON to standard output, and answers 200; a request whose body is not a
// JSON array, such as a plain GET, gets 400 and the stand-in goes on listening.
using System;
using System.IO;
using System.Net;
using System.Text.Json;

namespace FunnelCollector
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Console.Error.WriteLine(string.Format("Funnel collector stand-in listening on {0}", url));

            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    using (var reader = new StreamReader(context.Request.InputStream))
                    using (var events = JsonDocument.Parse(reader.ReadToEnd()))
                    {
                        foreach (var @event in events.RootElement.EnumerateArray())
                            Console.WriteLine(@event.GetRawText());
                    }
                    context.Response.StatusCode = 200;
                }
                catch (Exception e) when (e is JsonException || e is InvalidOperationException)
                {
                    context.Response.StatusCode = 400;
                }
                context.Response.Close();
            }
        }
    }
}
