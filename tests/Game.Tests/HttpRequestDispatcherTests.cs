/*
 * Each test points http_proxy at a loopback socket, so the dispatcher's requests reach a thread
 * that records request line, headers and body and answers with a fixed status and body. Dispatch
 * steps TestLoop frames until the success callback or the swapped-in error handler fires, at most
 * 100, and returns the count. Dispose stops the listener and restores the proxy variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Weldarix.JSON;
using Xunit;

/// <summary>
/// HttpRequestDispatcher through the WWW stand-in, with the test's own listener as the http_proxy.
/// </summary>
public class HttpRequestDispatcherTests : IDisposable
{
	/// <summary>
	/// Taken before any test changes the variable, so Dispose can restore it; a null value removes
	/// the variable again.
	/// </summary>
	private readonly string savedProxy = Environment.GetEnvironmentVariable("http_proxy");
	private TcpListener listener;
	/// <summary>
	/// Written by the listener thread under the lock; requests[i] and bodies[i] belong to the same
	/// request.
	/// </summary>
	private readonly List<Dictionary<string, string>> requests = new List<Dictionary<string, string>>();
	private readonly List<byte[]> bodies = new List<byte[]>();

	private JSONObject response;
	private string networkError;
	private AbstractServiceRequest failedRequest;

	public HttpRequestDispatcherTests()
	{
		TestLoop.Reset();
	}

	public void Dispose()
	{
		if (listener != null)
			listener.Stop();
		Environment.SetEnvironmentVariable("http_proxy", savedProxy);
		TestLoop.Reset();
	}

	/// <summary>
	/// Answers every request with the given status line and body, keeping what was sent.
	/// </summary>
	private void Listen(string status, byte[] reply)
	{
		listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		var thread = new Thread(() =>
		{
			try
			{
				while (true)
				{
					using (TcpClient client = listener.AcceptTcpClient())
					using (NetworkStream stream = client.GetStream())
					{
						var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
						string line = ReadLine(stream);
						headers["request"] = line;
						while ((line = ReadLine(stream)) != "")
						{
							int colon = line.IndexOf(':');
							headers[line.Substring(0, colon)] = line.Substring(colon + 1).Trim();
						}
						// The loop is needed because one Read may return fewer bytes than asked.
						var body = new byte[headers.ContainsKey("Content-Length") ? int.Parse(headers["Content-Length"]) : 0];
						for (int read = 0; read < body.Length; )
							read += stream.Read(body, read, body.Length - read);
						lock (requests)
						{
							requests.Add(headers);
							bodies.Add(body);
						}
						byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n");
						stream.Write(head, 0, head.Length);
						stream.Write(reply, 0, reply.Length);
					}
				}
			}
			catch (SocketException) { }
			catch (ObjectDisposedException) { }
		});
		// A background thread cannot keep the test process alive; Stop in Dispose makes the
		// waiting accept throw, ending it.
		thread.IsBackground = true;
		thread.Start();
	}

	private static string ReadLine(Stream stream)
	{
		var sb = new StringBuilder();
		int b;
		while ((b = stream.ReadByte()) >= 0 && b != '\n')
			if (b != '\r')
				sb.Append((char)b);
		return sb.ToString();
	}

	private int Dispatch(AbstractServiceRequest request)
	{
		HttpRequestDispatcher dispatcher = SceneSingleton<HttpRequestDispatcher>.Instance;
		// Failures are recorded instead of being handled by the game; the retry callback is
		// ignored.
		dispatcher.DefaultOnNetworkErrorHandler = (error, req, callback) => { networkError = error; failedRequest = req; };
		dispatcher.DispatchRequest(json => response = json, request);
		int frames = 0;
		while (response == null && networkError == null && frames < 100)
		{
			TestLoop.Step();
			frames++;
		}
		return frames;
	}

	[Fact]
	public void LargeBodyGoesOutDeflatedAndGzipReplyReachesTheHandler()
	{
		// Listen sends no Content-Encoding header, so HttpClient passes the gzip bytes on
		// undecoded and the coins value can only appear if the dispatcher unpacks them.
		var gz = new MemoryStream();
		using (var zip = new GZipStream(gz, CompressionMode.Compress))
		{
			byte[] json = Encoding.UTF8.GetBytes("{\"reqCount\":1,\"coins\":1500}");
			zip.Write(json, 0, json.Length);
		}
		Listen("200 OK", gz.ToArray());
		string note = new string('x', 300);

		Dispatch(new GenericRequest("player/note", "note", new JSONValue(note)));

		Assert.Equal(1500, response.GetNumber("coins"));
		Assert.Equal(1, SceneSingleton<HttpRequestDispatcher>.Instance.RequestCounter);
		Assert.StartsWith("POST http://game-server.example:8082/weldarix2/player/note", requests[0]["request"]);
		Assert.Equal("deflate", requests[0]["Content-Encoding"]);
		// DeflateStream reads raw deflate, so this also shows the body has no zlib or gzip
		// wrapper.
		var inflated = new StreamReader(new DeflateStream(new MemoryStream(bodies[0]), CompressionMode.Decompress)).ReadToEnd();
		Assert.Equal(note, JSONObject.Parse(inflated).GetString("note"));
	}

	[Fact]
	public void ReplyThatIsNotJsonReachesTheHandlerAsNull()
	{
		// Cut off before the closing brace, so it does not parse; the handler must still be
		// called, with null.
		Listen("200 OK", Encoding.UTF8.GetBytes("{\"coins\": 15"));
		bool answered = false;
		SceneSingleton<HttpRequestDispatcher>.Instance.DispatchRequest(json => { answered = true; response = json; }, new GenericRequest("player/state", null));
		for (int frames = 0; !answered && frames < 100; frames++)
			TestLoop.Step();

		Assert.True(answered);
		Assert.Null(response);
	}

	[Fact]
	public void RefusedConnectionIsRetriedThenGoesToTheDefaultErrorHandler()
	{
		// A port bound and then released refuses connections, so every try fails at once.
		var closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		int port = ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		var request = new GenericRequest("player/state", null);

		int frames = Dispatch(request);

		Assert.Null(response);
		Assert.Same(request, failedRequest);
		// One frame a try: the handler is reached only after all five tries have failed.
		Assert.True(frames >= 5, "error handler after " + frames + " frames");
	}

	[Fact]
	public void HttpClientErrorGoesToTheDefaultErrorHandlerAtOnce()
	{
		Listen("404 Not Found", new byte[0]);

		Dispatch(new GenericRequest("no/such/service", null));

		Assert.Null(response);
		Assert.StartsWith("404", networkError);
		// A 404 is an answer rather than a lost connection, so it goes to the handler with no
		// retry: one request reaches the listener.
		Assert.Single(requests);
	}
}
