// A plain stand-in of UnityEngine.WWW for running the game's scripts on .NET: a real HTTP GET, started at once.
// While a request is in flight, frames take at least their time step in real time (as Unity's frames do), so game
// time does not outrun the network.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static readonly List<Task> inFlight = new List<Task>();
        volatile bool done;
        string body, failure;

        public WWW(string url)
        {
            this.url = url;
            inFlight.Add(Task.Run(() => Get(url)));
        }

        async Task Get(string address)
        {
            try
            {
                using (var r = await http.GetAsync(address))
                {
                    body = await r.Content.ReadAsStringAsync();
                    if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception x) { failure = x.Message; }
            finally { done = true; }
        }

        internal static void Pace(float dt)
        {
            inFlight.RemoveAll(t => t.IsCompleted);
            if (inFlight.Count > 0 && dt > 0f) Task.WaitAll(inFlight.ToArray(), TimeSpan.FromSeconds(dt));
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public string error { get { return done ? failure : null; } }
        public string text { get { return done ? body ?? "" : ""; } }
    }
}
