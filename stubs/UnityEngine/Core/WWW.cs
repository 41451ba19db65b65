// Stand-in for the engine's WWW: a real HTTP GET in the background; the two time addresses go to TIME_SERVER_URL when set.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        static readonly string[] timeAddresses = { "https://utctime.example/secure/home/utctime", "http://www.timeapi.org/utc/now" };
        readonly Task<string> task;

        public WWW(string url)
        {
            task = Get(Redirect(url));
        }

        static string Redirect(string url)
        {
            if (Array.IndexOf(timeAddresses, url) < 0) return url;
            string server = Environment.GetEnvironmentVariable("TIME_SERVER_URL");
            return string.IsNullOrEmpty(server) ? null : server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        static async Task<string> Get(string url)
        {
            if (url == null) throw new HttpRequestException("No time server (TIME_SERVER_URL is not set)");
            using HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        // Waits for the answer, so a run does not depend on how fast the network is.
        public bool isDone
        {
            get { try { task.Wait(client.Timeout); } catch (AggregateException) { } return task.IsCompleted; }
        }
        public override bool keepWaiting => !isDone;
        public string text => isDone && task.IsCompletedSuccessfully ? task.Result : "";
    }
}
