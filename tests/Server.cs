/*
 * Runs a throwaway HTTP server on a free loopback port for tests, handing each request to a
 * handler on one background thread. The thread records the request headers before calling the
 * handler, so LastHeaders tells a test that a request has arrived. Send writes a complete HTML
 * response and closes it.
 */
namespace Tests
{
    using System;
    using System.Collections.Specialized;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    /// <summary>An HTTP server on 127.0.0.1 that answers each request with the given handler.</summary>
    internal sealed class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public Server(Action<HttpListenerContext> handler)
        {
            // FreePort only finds a port that was free a moment ago; the listener binds it
            // afterwards.
            Url = "http://127.0.0.1:" + FreePort() + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose closes the listener, which ends the thread.
                    // IsBackground keeps the thread from holding the process open.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    LastHeaders = context.Request.Headers;
                    handler(context);
                }
            }) { IsBackground = true }.Start();
        }

        public string Url { get; private set; }

        public NameValueCollection LastHeaders { get; private set; }

        public static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        public static void Send(HttpListenerContext context, int status, string body)
        {
            // An empty body gives zero bytes, so the response carries only the status, which the
            // error-page tests rely on.
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/html; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            // Closing the response finishes it, so the browser's load can end.
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
