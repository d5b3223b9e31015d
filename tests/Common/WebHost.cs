/*
 * Listens for HTTP on a free loopback port and answers requests on a background thread. The
 * unescaped URL path names a file under Root; its bytes are sent back, and a missing file gets
 * 404. Every request path is queued in Requests in arrival order, so tests can check what was
 * fetched. Dispose closes the listener, which makes the blocked GetContext throw and ends the
 * serving loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests.Common
{
    /// <summary>
    /// Serves the files of a folder over HTTP on 127.0.0.1 (the web host in tests).
    /// </summary>
    public sealed class WebHost : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        public string Root { get; }
        public string Url { get; }
        public System.Collections.Concurrent.ConcurrentQueue<string> Requests { get; } = new System.Collections.Concurrent.ConcurrentQueue<string>();

        public WebHost(string root)
        {
            Root = root;
            // Binding a TcpListener to port 0 makes the system choose a free port, which is read
            // back and released for HttpListener to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                // Closing the listener makes GetContext throw, and the catch ends the thread
                // instead of letting it crash.
                try { ctx = _listener.GetContext(); } catch { return; }
                Requests.Enqueue(ctx.Request.Url.AbsolutePath);
                var file = Path.Combine(Root, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath.TrimStart('/')));
                if (File.Exists(file))
                {
                    var bytes = File.ReadAllBytes(file);
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                    ctx.Response.StatusCode = 404;
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
