// Stand-in for the internet, which this machine lacks: a small HTTP responder on 127.0.0.1 that .NET's
// HttpClient, HttpWebRequest (and UnityWebRequest through them) reach as their proxy, and a small NTP
// responder on UDP 127.0.0.1:123. Nothing here reaches any other address.
//
// HTTP answers: google.com (the game's reachability probe) -> 200; www.lorvator.com/candydefense/version.php
// (the title screen's version check) -> the latest version number; any other host -> 502, as no network is here.
// The latest version number is Internet.LatestVersion, else the environment variable GAME_LATEST_VERSION, else
// the running Application.version; either as a version ("1.6") or as the number the game compares (106).
// NTP answers: the machine's clock (UTC), in NTP's format.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine.StandIn
{
    public static class Internet
    {
        static readonly object gate = new object();
        static TcpListener http;

        /// <summary>The latest version the version check reports; null: GAME_LATEST_VERSION, else Application.version.</summary>
        public static string LatestVersion { get; set; }

        /// <summary>The port of the HTTP responder on 127.0.0.1 (0 until Start).</summary>
        public static int HttpPort { get; private set; }

        /// <summary>Starts the HTTP and NTP responders once and makes them this process's proxy (http_proxy,
        /// HttpClient.DefaultProxy, WebRequest.DefaultWebProxy). Returns the HTTP port.</summary>
        public static int Start()
        {
            lock (gate)
            {
                if (http != null) return HttpPort;
                http = new TcpListener(IPAddress.Loopback, 0);
                http.Start();
                HttpPort = ((IPEndPoint)http.LocalEndpoint).Port;
                Background(ServeHttp);

                var ntp = new UdpClient();
                ntp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                ntp.Client.Bind(new IPEndPoint(IPAddress.Loopback, 123));
                Background(() => ServeNtp(ntp));

                var proxy = "http://127.0.0.1:" + HttpPort;
                Environment.SetEnvironmentVariable("http_proxy", proxy);
                HttpClient.DefaultProxy = new WebProxy(proxy);
                WebRequest.DefaultWebProxy = new WebProxy(proxy);
                return HttpPort;
            }
        }

        static void Background(ThreadStart loop) => new Thread(loop) { IsBackground = true }.Start();

        static void ServeHttp()
        {
            while (true)
            {
                var client = http.AcceptTcpClient();
                Background(() => Answer(client));
            }
        }

        static void Answer(TcpClient client)
        {
            using (client)
            try
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream, Encoding.ASCII);
                var request = (reader.ReadLine() ?? "").Split(' ');
                string host = null, line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = line.Substring(5).Trim();

                var target = request.Length > 1 ? request[1] : "/";
                var url = Uri.TryCreate(target, UriKind.Absolute, out var absolute) ? absolute : new Uri("http://" + (host ?? "localhost") + target);
                var site = url.Host.StartsWith("www.") ? url.Host.Substring(4) : url.Host;

                string status = "200 OK", body;
                if (request[0] == "GET" && site == "google.com") body = "<html><body>google.com</body></html>";
                else if (request[0] == "GET" && site == "lorvator.com" && url.AbsolutePath == "/candydefense/version.php") body = Latest().ToString();
                else { status = "502 Bad Gateway"; body = "no network here"; }

                var bytes = Encoding.UTF8.GetBytes(body);
                var head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " +
                                                   bytes.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception) { } // a client that went away, or a request that is no HTTP: the connection just closes
        }

        static int Latest()
        {
            var setting = LatestVersion ?? Environment.GetEnvironmentVariable("GAME_LATEST_VERSION");
            var version = string.IsNullOrEmpty(setting) ? Application.version : setting;
            var parts = version.Split('.');
            return parts.Length == 1 ? int.Parse(parts[0]) : int.Parse(parts[0]) * 100 + int.Parse(parts[1]);
        }

        static void ServeNtp(UdpClient socket)
        {
            while (true)
            {
                var from = new IPEndPoint(IPAddress.Any, 0);
                var query = socket.Receive(ref from);
                if (query.Length < 48) continue;
                var now = DateTime.UtcNow;
                var reply = new byte[48];
                reply[0] = (byte)((query[0] & 0x38) | 4); // same version, mode 4: server
                reply[1] = 1;                              // stratum 1: a reference clock
                reply[2] = query[2];
                reply[3] = unchecked((byte)-20);           // precision about a microsecond
                Encoding.ASCII.GetBytes("LOCL").CopyTo(reply, 12);
                Timestamp(now, reply, 16);                 // reference
                Array.Copy(query, 40, reply, 24, 8);       // originate: the client's transmit time
                Timestamp(now, reply, 32);                 // receive
                Timestamp(now, reply, 40);                 // transmit
                socket.Send(reply, reply.Length, from);
            }
        }

        static void Timestamp(DateTime utc, byte[] into, int at)
        {
            var ticks = (utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;
            var seconds = (ulong)(ticks / TimeSpan.TicksPerSecond);
            var fraction = (ulong)(ticks % TimeSpan.TicksPerSecond) * 0x100000000UL / TimeSpan.TicksPerSecond;
            for (int i = 0; i < 4; i++)
            {
                into[at + i] = (byte)(seconds >> (24 - 8 * i));
                into[at + 4 + i] = (byte)(fraction >> (24 - 8 * i));
            }
        }
    }
}
