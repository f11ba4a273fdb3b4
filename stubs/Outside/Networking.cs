// Stand-in for UnityEngine.Networking.UnityWebRequest: a real HTTP GET through HttpClient. The
// setting CONTENT_SERVER (an address on this machine) receives the requests for the game's service
// hosts, path kept.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone
        {
            get { return task.IsCompleted; }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Each request times out after ten seconds here, while a UnityWebRequest has no timeout
        /// unless one is set.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri };
        }

        private static string Target(string uri)
        {
            string server = Environment.GetEnvironmentVariable("CONTENT_SERVER");
            return string.IsNullOrEmpty(server) ? uri : server.TrimEnd('/') + new Uri(uri).PathAndQuery;
        }

        public AsyncOperation Send()
        {
            var operation = new UnityWebRequestAsyncOperation();
            operation.task = Fetch();
            WebRequests.pending.Add(operation.task);
            return operation;
        }

        private async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(Target(url)).ConfigureAwait(false))
                {
                    downloadHandler.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, where it frees the request's native
        /// resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    internal static class WebRequests
    {
        public static readonly System.Collections.Generic.List<Task> pending = new System.Collections.Generic.List<Task>();
    }
}
