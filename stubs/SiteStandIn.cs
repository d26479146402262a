// Stands in for: the property websites that the program's web client (HousePostData / HttpClient) reaches
// when it posts, refreshes, imports and collects listings. There is no network here: this is a loopback
// HTTP server that the client reaches as its proxy (app.config WebProxy). It serves each site's pages from
// a folder, <root>/<host>/<path> (a folder or a path ending in "/" gives its index.html), for GET and POST
// alike, and 404 with an empty page for anything else. A page may carry a side file "<page>.headers" with
// extra response header lines, and "Status: 302 Found" to set the status (e.g. with "Location:" and
// "Set-Cookie:" lines). A page with a side file "<page>.accept" ("name=value" lines) answers a request whose
// form fields do not hold every one of them with "<page>.refused" instead (e.g. a login page's answer to a
// wrong password). Every request is recorded: method, URL, headers, form fields and uploaded files.
//
// Runs start it with:   stubs/site-standin <root folder> [port, default 8080]
// (it compiles this one file with mcs and runs it under mono); tests start it in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace Stubs
{
    public class SiteStandIn : IDisposable
    {
        /// <summary>One request as the stand-in received it.</summary>
        public class Request
        {
            public string Method;
            public string Url;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();
            public List<PostedFile> Files = new List<PostedFile>();
            public byte[] Body = new byte[0];

            public string Field(string name)
            {
                foreach (var f in Fields) if (f.Key == name) return f.Value;
                return null;
            }
        }

        /// <summary>One file part of a multipart POST.</summary>
        public class PostedFile
        {
            public string Field;
            public string FileName;
            public string ContentType;
            public byte[] Data;
        }

        private readonly string _root;
        private readonly TcpListener _listener;
        private Thread _thread;

        /// <summary>Every request received, oldest first.</summary>
        public readonly List<Request> Requests = new List<Request>();

        /// <summary>How posted form values are decoded when the request names no charset.</summary>
        public Encoding FormEncoding = Encoding.UTF8;

        /// <summary>Called with each request as it arrives (the console entry prints them).</summary>
        public Action<Request> OnRequest;

        public SiteStandIn(string root, int port = 0)
        {
            _root = Path.GetFullPath(root);
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

        /// <summary>The address to give the client as its proxy.</summary>
        public string ProxyAddress { get { return "http://127.0.0.1:" + Port + "/"; } }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = _listener.AcceptTcpClient();
                        ThreadPool.QueueUserWorkItem(_ => Serve(client));
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            });
            _thread.IsBackground = true;
            _thread.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    Request request = ReadRequest(stream);
                    if (request == null) return;
                    lock (Requests) Requests.Add(request);
                    if (OnRequest != null) OnRequest(request);
                    WriteResponse(stream, request);
                }
                catch (IOException) { }
            }
        }

        private Request ReadRequest(NetworkStream stream)
        {
            string head = ReadHead(stream);
            if (string.IsNullOrEmpty(head)) return null;
            string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] first = lines[0].Split(' ');
            Request r = new Request { Method = first[0] };
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0) r.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
            }
            // A proxy gets the whole URL on the request line; a plain request gets the path and a Host header.
            r.Url = first[1].StartsWith("/") ? "http://" + r.Headers["Host"] + first[1] : first[1];
            string expect, length;
            if (r.Headers.TryGetValue("Expect", out expect) && expect.StartsWith("100"))
            {
                byte[] cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(cont, 0, cont.Length);
            }
            if (r.Headers.TryGetValue("Content-Length", out length))
            {
                r.Body = new byte[int.Parse(length)];
                int read = 0;
                while (read < r.Body.Length)
                {
                    int n = stream.Read(r.Body, read, r.Body.Length - read);
                    if (n <= 0) break;
                    read += n;
                }
            }
            ReadForm(r);
            return r;
        }

        private static string ReadHead(NetworkStream stream)
        {
            List<byte> bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                bytes.Add((byte)b);
                int n = bytes.Count;
                if (n >= 4 && bytes[n - 4] == 13 && bytes[n - 3] == 10 && bytes[n - 2] == 13 && bytes[n - 1] == 10)
                    return Encoding.ASCII.GetString(bytes.ToArray(), 0, n - 4);
            }
            return null;
        }

        private void ReadForm(Request r)
        {
            string type;
            if (!r.Headers.TryGetValue("Content-Type", out type) || r.Body.Length == 0) return;
            Encoding enc = FormEncoding;
            string charset = Parameter(type, "charset");
            if (charset != null) enc = Encoding.GetEncoding(charset);
            if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                foreach (string pair in Encoding.ASCII.GetString(r.Body).Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    string name = eq < 0 ? pair : pair.Substring(0, eq);
                    string value = eq < 0 ? "" : pair.Substring(eq + 1);
                    r.Fields.Add(new KeyValuePair<string, string>(HttpUtility.UrlDecode(name, enc), HttpUtility.UrlDecode(value, enc)));
                }
            }
            else if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            {
                byte[] boundary = Encoding.ASCII.GetBytes("--" + Parameter(type, "boundary"));
                int start = IndexOf(r.Body, boundary, 0);
                while (start >= 0)
                {
                    int partStart = start + boundary.Length + 2;
                    int next = IndexOf(r.Body, boundary, partStart);
                    if (next < 0) break;
                    int headEnd = IndexOf(r.Body, Encoding.ASCII.GetBytes("\r\n\r\n"), partStart);
                    string partHead = enc.GetString(r.Body, partStart, headEnd - partStart);
                    byte[] data = new byte[next - 2 - (headEnd + 4)];
                    Array.Copy(r.Body, headEnd + 4, data, 0, data.Length);
                    string disposition = null, partType = null;
                    foreach (string line in partHead.Split(new[] { "\r\n" }, StringSplitOptions.None))
                    {
                        if (line.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase)) disposition = line;
                        if (line.StartsWith("Content-Type:", StringComparison.OrdinalIgnoreCase)) partType = line.Substring(13).Trim();
                    }
                    string name = Parameter(disposition, "name"), fileName = Parameter(disposition, "filename");
                    if (fileName != null)
                        r.Files.Add(new PostedFile { Field = name, FileName = fileName, ContentType = partType, Data = data });
                    else
                        r.Fields.Add(new KeyValuePair<string, string>(name, enc.GetString(data)));
                    start = next;
                }
            }
        }

        /// <summary>A parameter of a header value, e.g. charset of a Content-Type or name of a Content-Disposition.</summary>
        private static string Parameter(string header, string name)
        {
            if (header == null) return null;
            foreach (string part in header.Split(';'))
            {
                string p = part.Trim();
                if (p.StartsWith(name + "=", StringComparison.OrdinalIgnoreCase)) return p.Substring(name.Length + 1).Trim('"');
            }
            return null;
        }

        private static int IndexOf(byte[] data, byte[] find, int from)
        {
            for (int i = from; i <= data.Length - find.Length; i++)
            {
                int j = 0;
                while (j < find.Length && data[i + j] == find[j]) j++;
                if (j == find.Length) return i;
            }
            return -1;
        }

        private void WriteResponse(NetworkStream stream, Request request)
        {
            Uri url = new Uri(request.Url);
            string status = "404 Not Found", headers = "";
            byte[] body = new byte[0];
            string path = Path.GetFullPath(Path.Combine(_root, url.Host, Uri.UnescapeDataString(url.AbsolutePath).TrimStart('/')));
            if (Directory.Exists(path)) path = Path.Combine(path, "index.html");
            if (File.Exists(path + ".accept") && !Accepts(request, path + ".accept")) path += ".refused";
            if (path.StartsWith(_root) && File.Exists(path))
            {
                status = "200 OK";
                body = File.ReadAllBytes(path);
                headers = "Content-Type: " + ContentType(path) + "\r\n";
                if (File.Exists(path + ".headers"))
                {
                    foreach (string line in File.ReadAllLines(path + ".headers"))
                    {
                        if (line.StartsWith("Status:")) status = line.Substring(7).Trim();
                        else if (line.Trim().Length > 0) headers += line.Trim() + "\r\n";
                    }
                }
            }
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + headers + "Content-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }

        /// <summary>Whether the request's form fields hold every "name=value" line of an .accept side file.</summary>
        private static bool Accepts(Request request, string file)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                int eq = line.IndexOf('=');
                if (eq > 0 && request.Field(line.Substring(0, eq)) != line.Substring(eq + 1)) return false;
            }
            return true;
        }

        private static string ContentType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".gif": return "image/gif";
                case ".js": return "application/javascript";
                case ".json": return "application/json";
                case ".css": return "text/css";
                default: return "text/html";
            }
        }

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: site-standin <root folder> [port]");
                return;
            }
            SiteStandIn server = new SiteStandIn(args[0], args.Length > 1 ? int.Parse(args[1]) : 8080);
            server.OnRequest = r => Console.WriteLine("{0} {1} fields={2} files={3}", r.Method, r.Url, r.Fields.Count, r.Files.Count);
            server.Start();
            Console.WriteLine("Website stand-in: serving {0} as proxy {1}", Path.GetFullPath(args[0]), server.ProxyAddress);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
