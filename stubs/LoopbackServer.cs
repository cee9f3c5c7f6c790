// Stand-in, not part of the program: the base of the small HTTP servers on 127.0.0.1 that
// replace the outside services the program calls (the maker's rules server and MalwareBazaar).
// The tests start one, point the program's settings at Url and dispose it afterwards.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace QuaviTec.Stubs
{
    public abstract class LoopbackServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        /// <summary>The server's address, ending in a slash.</summary>
        public string Url { get; }

        protected LoopbackServer()
        {
            // A free port is taken from the system, then handed to the listener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); } catch { return; }
                try { Handle(ctx.Request, ctx.Response); } catch { ctx.Response.StatusCode = 500; }
                ctx.Response.Close();
            }
        }

        /// <summary>Answers one request; the response is closed afterwards.</summary>
        protected abstract void Handle(HttpListenerRequest request, HttpListenerResponse response);

        protected static void Write(HttpListenerResponse response, int status, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        public void Dispose() { _listener.Close(); }
    }
}
