// Stand-in for the game's two services (character, mission, dialogue and the rest): a static file
// server on 127.0.0.1 over the folder content/, where a path is a file with or without ".json".
// A missing file answers 404. Start sets CONTENT_SERVER, which UnityWebRequest sends requests to.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ServiceStandIn
{
    public sealed class ContentServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string root;

        public string Address { get; }

        private ContentServer(string root, int port)
        {
            this.root = root;
            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        /// <summary>Serves content/ beside the program on a free loopback port.</summary>
        public static ContentServer Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new ContentServer(Path.Combine(AppContext.BaseDirectory, "content"), port);
            Environment.SetEnvironmentVariable("CONTENT_SERVER", server.Address);
            return server;
        }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return;
            }
            string path = Path.Combine(root, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/'));
            string file = File.Exists(path) ? path : File.Exists(path + ".json") ? path + ".json" : null;
            byte[] body = Encoding.UTF8.GetBytes(file == null ? "Not Found" : File.ReadAllText(file));
            context.Response.StatusCode = file == null ? 404 : 200;
            context.Response.ContentType = file == null ? "text/plain" : "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
