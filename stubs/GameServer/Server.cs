// Stand-in for the game's HTTP server and its UDP ad-report listener. Not the real server.
// Request bodies are RSA-encrypted by the game and are never read: every answer is keyed on the path alone.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        // A 1x1 PNG, served as the player's avatar (the login answer's face URL points here).
        static readonly byte[] FacePng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        // The update package that the version answer announces: 256 KB of its own, sent in 16 parts a tenth of a
        // second apart, as over a phone's connection, so that the game's download progress rises.
        static readonly byte[] Package = new byte[256 * 1024];
        /// <summary>
        /// Nothing ever fills Package, so the download is 256 KB of zero bytes and not a usable
        /// Android package, which is a ZIP archive; the 16 parts split it evenly, 16 KB each.
        /// </summary>
        const int PackageParts = 16;

        readonly TcpListener http;
        readonly UdpClient udp;
        readonly Thread httpThread, udpThread;
        readonly TextWriter log;
        volatile bool stopped;

        public int Port { get; }
        public int UdpPort { get; }
        public GameState State { get; }
        // Every UDP report received, in order (the same lines are printed to the log).
        public ConcurrentQueue<string> Reports { get; } = new ConcurrentQueue<string>();

        Server(int httpPort, int udpPort, int versionCode, TextWriter log)
        {
            this.log = log ?? TextWriter.Null;
            State = new GameState(versionCode);
            http = new TcpListener(IPAddress.Loopback, httpPort);
            http.Start();
            Port = ((IPEndPoint)http.LocalEndpoint).Port;
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, udpPort));
            UdpPort = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            httpThread = new Thread(HttpLoop) { IsBackground = true, Name = "GameServer.Http" };
            udpThread = new Thread(UdpLoop) { IsBackground = true, Name = "GameServer.Udp" };
            httpThread.Start();
            udpThread.Start();
        }

        // httpPort/udpPort 0 = any free port. versionCode = what the version endpoint reports.
        public static Server Start(int httpPort, int udpPort, int versionCode = GameState.GameVersionCode, TextWriter log = null)
        {
            return new Server(httpPort, udpPort, versionCode, log ?? Console.Out);
        }

        void HttpLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = http.AcceptTcpClient(); }
                catch (Exception) { if (stopped) return; continue; }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        // One request per connection (answered with Connection: close): read the head, skip the body, answer.
        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 10000;
                    var stream = client.GetStream();
                    var buf = new MemoryStream();
                    var chunk = new byte[4096];
                    int headEnd;
                    while ((headEnd = IndexOf(buf, "\r\n\r\n")) < 0)
                    {
                        int n = stream.Read(chunk, 0, chunk.Length);
                        if (n <= 0) return;
                        buf.Write(chunk, 0, n);
                    }
                    string[] lines = Encoding.ASCII.GetString(buf.GetBuffer(), 0, headEnd).Split("\r\n");
                    string[] requestLine = lines[0].Split(' ');
                    long length = 0;
                    bool chunked = false;
                    foreach (string line in lines)
                    {
                        int colon = line.IndexOf(':');
                        if (colon < 0) continue;
                        string name = line.Substring(0, colon).Trim(), value = line.Substring(colon + 1).Trim();
                        if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)) length = long.Parse(value);
                        if (name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) chunked = value.Contains("chunked", StringComparison.OrdinalIgnoreCase);
                        if (name.Equals("Expect", StringComparison.OrdinalIgnoreCase)) stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    }
                    // The (encrypted) body is read past, never looked at.
                    var rest = new MemoryStream();
                    rest.Write(buf.GetBuffer(), headEnd + 4, (int)buf.Length - headEnd - 4);
                    while (chunked ? !EndsWith(rest, "0\r\n\r\n") : rest.Length < length)
                    {
                        int n = stream.Read(chunk, 0, chunk.Length);
                        if (n <= 0) break;
                        rest.Write(chunk, 0, n);
                    }

                    string path = Uri.UnescapeDataString(requestLine.Length > 1 ? requestLine[1].Split('?')[0] : "/");
                    Write(requestLine[0] + " " + path);
                    int status = 200;
                    string type = "application/json; charset=utf-8";
                    byte[] body;
                    if (path.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                    {
                        type = "image/png";
                        body = FacePng;
                    }
                    else if (path == GameState.DownloadPath)
                    {
                        type = "application/vnd.android.package-archive";
                        body = Package;
                    }
                    else
                    {
                        string json = State.Answer(path);
                        if (json == null)
                        {
                            status = 404;
                            json = "{\"code\":0,\"msg\":\"no such endpoint\"}";
                        }
                        body = Encoding.UTF8.GetBytes(json);
                    }
                    string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type
                        + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
                    stream.Write(Encoding.ASCII.GetBytes(head));
                    if (body != Package) stream.Write(body);
                    else for (int i = 0; i < PackageParts; i++)
                    {
                        stream.Write(body, i * body.Length / PackageParts, body.Length / PackageParts);
                        Thread.Sleep(100);
                    }
                }
                catch (Exception e)
                {
                    if (!stopped) Write("error " + e.Message);
                }
            }
        }

        static int IndexOf(MemoryStream buf, string text)
        {
            byte[] b = buf.GetBuffer();
            for (int i = 0; i + text.Length <= buf.Length; i++)
            {
                int k = 0;
                while (k < text.Length && b[i + k] == text[k]) k++;
                if (k == text.Length) return i;
            }
            return -1;
        }

        static bool EndsWith(MemoryStream buf, string text) =>
            buf.Length >= text.Length && Encoding.ASCII.GetString(buf.GetBuffer(), (int)buf.Length - text.Length, text.Length) == text;

        void UdpLoop()
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            while (!stopped)
            {
                byte[] data;
                try { data = udp.Receive(ref from); }
                catch (Exception) { if (stopped) return; continue; }
                if (stopped) return;
                string report = Encoding.UTF8.GetString(data).TrimEnd('\r', '\n');
                Reports.Enqueue(report);
                Write("udp " + report);
            }
        }

        void Write(string line)
        {
            lock (log) { log.WriteLine(line); log.Flush(); }
        }

        public void Stop()
        {
            if (stopped) return;
            stopped = true;
            try { http.Stop(); } catch (Exception) { }
            try { udp.Close(); } catch (Exception) { }
            httpThread.Join(2000);
            udpThread.Join(2000);
        }

        public void Dispose() => Stop();
    }
}
