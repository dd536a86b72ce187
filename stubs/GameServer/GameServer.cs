// Stand-in of the game's server: a small HTTP/1.1 server on 127.0.0.1 that the game reaches through
// http_proxy, so requests come in proxy form (http://game-server.example:8082/weldarix2/<service>).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace Weldarix.Server
{
    public sealed class GameServer : IDisposable
    {
        private const string ServicePath = "/weldarix2/";
        private const string JsonMediaType = "application/vnd.pelvonia.weldarix2+json";

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly TcpListener listener;
        private readonly Services services;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private volatile bool stopped;

        public int Port;
        public string ProxyUrl;
        public PlayerState State;

        private GameServer()
        {
            State = new PlayerState();
            services = new Services(GameTables.Load());
            services.StartingState(State);
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            ProxyUrl = "http://127.0.0.1:" + Port;
        }

        public static GameServer Start()
        {
            var server = new GameServer();
            var thread = new Thread(server.AcceptLoop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
            return server;
        }

        public void Dispose()
        {
            stopped = true;
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient client in clients)
                    client.Close();
            }
        }

        private void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            lock (clients)
                clients.Add(client);
            try
            {
                using (var stream = client.GetStream())
                {
                    while (!stopped && ServeOne(stream))
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            lock (clients)
                clients.Remove(client);
            client.Close();
        }

        /// <summary>
        /// Reads one request from the connection and answers it; false when the connection is done.
        /// </summary>
        private bool ServeOne(Stream stream)
        {
            string requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
                return false;
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }
            byte[] body = ReadBody(stream, headers);
            string connection;
            bool close = (headers.TryGetValue("Connection", out connection) || headers.TryGetValue("Proxy-Connection", out connection))
                && connection.Equals("close", StringComparison.OrdinalIgnoreCase);

            string[] parts = requestLine.Split(' ');
            string path = parts.Length < 2 ? "" : parts[1];
            if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
                path = new Uri(path).AbsolutePath;
            int query = path.IndexOf('?');
            if (query >= 0)
                path = path.Substring(0, query);

            JsonObject reply = null;
            int status = 404;
            if (path.StartsWith(ServicePath, StringComparison.Ordinal))
            {
                JsonObject request = null;
                try
                {
                    string encoding;
                    if (headers.TryGetValue("Content-Encoding", out encoding) && encoding.Equals("deflate", StringComparison.OrdinalIgnoreCase))
                        body = Inflate(body);
                    request = body.Length == 0 ? new JsonObject() : JsonNode.Parse(body) as JsonObject;
                }
                catch (Exception)
                {
                }
                if (request == null)
                {
                    status = 400;
                }
                else
                {
                    try
                    {
                        lock (State)
                            reply = services.Handle(State, path.Substring(ServicePath.Length).TrimEnd('/'), request);
                        if (reply != null)
                            status = 200;
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("GameServer: " + path + ": " + e);
                        status = 500;
                    }
                }
            }
            WriteReply(stream, status, reply, close);
            return !close;
        }

        private static void WriteReply(Stream stream, int status, JsonObject reply, bool close)
        {
            byte[] content = new byte[0];
            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(status).Append(status == 200 ? " OK" : status == 400 ? " Bad Request" : status == 404 ? " Not Found" : " Internal Server Error").Append("\r\n");
            if (reply != null)
            {
                // Every reply is gzip'd: HttpRequestDispatcher keeps to plain text for the rest of the
                // session once one reply comes plain, so the two must not be mixed.
                using (var zipped = new MemoryStream())
                {
                    using (var gzip = new GZipStream(zipped, CompressionLevel.Fastest, true))
                    {
                        byte[] json = Encoding.UTF8.GetBytes(reply.ToJsonString(JsonOptions));
                        gzip.Write(json, 0, json.Length);
                    }
                    content = zipped.ToArray();
                }
                head.Append("Content-Type: ").Append(JsonMediaType).Append("\r\nContent-Encoding: gzip\r\n");
            }
            head.Append("Content-Length: ").Append(content.Length).Append("\r\n");
            if (close)
                head.Append("Connection: close\r\n");
            head.Append("\r\n");
            byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(content, 0, content.Length);
            stream.Flush();
        }

        private static byte[] ReadBody(Stream stream, Dictionary<string, string> headers)
        {
            string value;
            if (headers.TryGetValue("Transfer-Encoding", out value) && value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                var body = new MemoryStream();
                int size;
                while ((size = Convert.ToInt32(ReadLine(stream).Split(';')[0].Trim(), 16)) > 0)
                {
                    byte[] chunk = ReadExactly(stream, size);
                    body.Write(chunk, 0, chunk.Length);
                    ReadLine(stream);
                }
                while (!string.IsNullOrEmpty(ReadLine(stream)))
                {
                }
                return body.ToArray();
            }
            return headers.TryGetValue("Content-Length", out value) ? ReadExactly(stream, int.Parse(value)) : new byte[0];
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            stream.ReadExactly(buffer, 0, count);
            return buffer;
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                    line.Append((char)b);
            }
            return b < 0 && line.Length == 0 ? null : line.ToString();
        }

        /// <summary>
        /// The game deflates request bodies over 256 bytes: raw deflate, or zlib-wrapped as HTTP names it.
        /// </summary>
        private static byte[] Inflate(byte[] data)
        {
            bool zlib = data.Length > 2 && (data[0] & 0x0F) == 8 && ((data[0] << 8) | data[1]) % 31 == 0;
            using (var input = new MemoryStream(data))
            using (Stream inflater = zlib ? new ZLibStream(input, CompressionMode.Decompress) : new DeflateStream(input, CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                inflater.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
