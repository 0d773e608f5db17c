// Stand-in for Unity's WWW: a real HTTP GET (HttpClient, which honours the proxy environment
// variables, http_proxy among them). Frames are simulated, so the request completes before the
// constructor returns; a coroutine yielding it goes on in the next frame.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private volatile bool _isDone;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    // A client per request, so it takes the proxy in force now (HttpClient.DefaultProxy).
                    using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) })
                    using (var response = await client.GetAsync(url))
                    {
                        bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    error = e.GetBaseException().Message;
                }
                _isDone = true;
            }).Wait();
        }

        /// <summary>Null while running and after a successful answer.</summary>
        public string error { get; private set; }

        public byte[] bytes { get; private set; } = new byte[0];

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        public override bool keepWaiting
        {
            get { return !_isDone; }
        }
    }
}
