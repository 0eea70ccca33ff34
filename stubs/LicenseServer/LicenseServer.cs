// Stand-in for the licence server that LicenseCode.AuthorizeLicense posts a serial to. It listens
// on 127.0.0.1 and refuses every request: an HTTP 200 whose body is not an activation ("00 ...").
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Headless
{
    public sealed class LicenseServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        // Starts listening on a free port of this machine.
        public LicenseServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = new Uri("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add(Address.ToString());
            listener.Start();
            Task.Run(Serve);
        }

        public Uri Address { get; }

        private async Task Serve()
        {
            byte[] refusal = Encoding.UTF8.GetBytes("The licence key is refused.");
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                context.Request.InputStream.CopyTo(Stream.Null);
                context.Response.ContentLength64 = refusal.Length;
                context.Response.OutputStream.Write(refusal, 0, refusal.Length);
                context.Response.Close();
            }
        }

        public void Dispose() => listener.Close();
    }
}
