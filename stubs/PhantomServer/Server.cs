// Stands in for the game's phantom service (MultiplayerServer.cs): an HTTP server on 127.0.0.1 that
// keeps each run posted to /phantom/create under its "key" and returns it from GET /phantom/{key}.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace PhantomServer
{
    /// <summary>The phantom service on a free local port, serving until disposed.</summary>
    public class Server : IDisposable
    {
        private readonly ConcurrentDictionary<string, string> records = new ConcurrentDictionary<string, string>();
        private readonly HttpListener listener = new HttpListener();

        /// <summary>Binds a free port of 127.0.0.1 and starts serving.</summary>
        public Server()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            this.Address = "http://127.0.0.1:" + port;
            this.listener.Prefixes.Add(this.Address + "/");
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        /// <summary>Gets the base address, "http://127.0.0.1:port", without a trailing slash.</summary>
        public string Address { get; private set; }

        /// <summary>Stops serving.</summary>
        public void Dispose()
        {
            this.listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                this.Answer(context.Request, context.Response);
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            string body = null;
            response.StatusCode = 404;
            if (request.HttpMethod == "POST" && path == "/phantom/create")
            {
                string json = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                this.records[JsonDocument.Parse(json).RootElement.GetProperty("key").GetString()] = json;
                response.StatusCode = 200;
            }
            else if (request.HttpMethod == "GET" && path.StartsWith("/phantom/") && this.records.TryGetValue(path.Substring("/phantom/".Length), out body))
            {
                response.StatusCode = 200;
            }

            response.ContentType = "application/json";
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
