/*
 * Sends server requests as coroutines on a scene singleton that survives scene loads, retrying
 * network failures and decoding replies. DispatchRequest starts _DispatchRequest, which deflates
 * bodies over 256 bytes, posts them with WWW, and reads the reply as plain JSON or gzip data. HTTP
 * 4xx and 5xx errors stop at once and go to DefaultOnNetworkErrorHandler. Other errors are
 * retried, either as the custom handler decides or up to five tries within 55 seconds.
 * RequestCounter follows the "reqCount" value in replies.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Ionic.Zlib;
using Weldarix.JSON;
using System.Text;
using System.IO;

public class HttpRequestDispatcher : SceneSingleton<HttpRequestDispatcher>
{
	private const string JsonMediaType = "application/vnd.pelvonia.weldarix2+json";

	private const int MaximumWaitTime = 55;
	private const int MaximumTries = 5;
    private const int MinimumCompressSize = 256;
    /// <summary>
    /// Starts true and becomes false for good after the first reply that arrives as plain JSON.
    /// From then on, replies are parsed from request.text and never decompressed.
    /// </summary>
    private bool useGZip = true;
    
    public int RequestCounter { get; set; }

    public Action<string,AbstractServiceRequest, Action<JSONObject>> DefaultOnNetworkErrorHandler { get; set; }

    /// <summary>
    /// DontDestroyOnLoad keeps this object, and the request coroutines running on it, alive across
    /// scene changes.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GameObject.DontDestroyOnLoad(gameObject);
    }
	
	public void DispatchRequest(Action<JSONObject> responseHandler, AbstractServiceRequest requestData, Func<string, AbstractServiceRequest, int, DateTime, bool> customNetworkErrorHandler = null)
	{
		this.StartCoroutine(_DispatchRequest(responseHandler, requestData, customNetworkErrorHandler));
	}

    protected IEnumerator _DispatchRequest(Action<JSONObject> responseHandler, AbstractServiceRequest requestData, Func<string, AbstractServiceRequest, int, DateTime, bool> customNetworkErrorHandler)
    {
        string debugInfo = "Sending request to " + requestData.Url;

        if (requestData.PostData != null && requestData.PostData.Length > 0)
        {
            debugInfo += " - with data: " + System.Text.Encoding.UTF8.GetString(requestData.PostData);
        }

        var headers = new Dictionary<string, string>() { { "Content-Type", JsonMediaType }, { "Accept", JsonMediaType } };

        // startTime is taken once before the loop, so the 55-second limit covers all retries
        // together.
        var startTime = DateTime.Now;
        var tries = 0;
        var doRequest = true;

        while (doRequest)
        {
            doRequest = false;

            // The body is compressed again from PostData on every try. A 300-byte body is deflated
            // and marked "deflate"; a body of exactly 256 bytes is sent raw, because the test is
            // strictly greater than.
            var postData = requestData.PostData;
            if (postData != null && postData.Length > HttpRequestDispatcher.MinimumCompressSize)
            {
                postData = HttpRequestDispatcher.Compress(postData);
                headers["Content-Encoding"] = "deflate";
            }
            var request = new WWW(requestData.Url, postData, headers);
            yield return request;

            if (string.IsNullOrEmpty(request.error))
            {
                JSONObject json;
                if (useGZip && request.bytes != null && request.bytes.Length > 0)
                {
                    var jsonString = Encoding.UTF8.GetString(request.bytes);
                    // A reply counts as plain JSON when its UTF-8 decoding has the same length as
                    // request.text and starts with "{"; otherwise the bytes are treated as gzip.
                    if (jsonString.Length == request.text.Length && jsonString.StartsWith("{"))
                    {
                        json = JSONObject.Parse(jsonString);
                        useGZip = false;
                    }
                    else
                        json = GetJsonFromGZIP(request.bytes);
                }
                else if (!useGZip && !string.IsNullOrEmpty(request.text))
                {
                    json = JSONObject.Parse(request.text);
                }
                else
                {
                    DebugUtil.Warn("Server response was empty");
                    json = new JSONObject();
                }

                // A failed parse leaves json null, and the response handler is still called with
                // null.
                if (json == null)
                    DebugUtil.Error("Server did not reply with a proper json object.");

                if (json != null && json.ContainsKey("reqCount"))
                {
                    var counter = (int)json.GetNumber("reqCount");
                    // A counter is accepted when it is larger than the last one, or when both are
                    // zero. For example, after 5 a reply of 6 is stored, while 5 or 4 only logs an
                    // error. The response is delivered in every case.
                    if (counter > RequestCounter || (counter == RequestCounter && counter == 0))
                    {
                        RequestCounter = counter;
                    }
                    else
                    {
                        DebugUtil.Error("request counter error! no pending!" + requestData.Url);
                    }
                }

                if(responseHandler != null)
                    responseHandler(json);
            }
            else
            {
                //Check if it is HTTP error (400 - 600)
                var errorStr = request.error.Split(' '); // format "xxx [description]"
                // The first word of the error text is parsed as a status code, so "404 Not Found"
                // gives 404 and stops at once. A non-numeric first word leaves a value outside
                // 400–599 and is treated as a network failure.
                var error = -1;
                int.TryParse(errorStr[0], out error);
                if (error >= 400 && error < 600)
                {
                    DebugUtil.Error("Server request failed with http error: " + request.error);
                    if (DefaultOnNetworkErrorHandler != null)
                    {
                        DefaultOnNetworkErrorHandler(request.error, requestData, responseHandler);
                    }
                    yield break;
                }

                // tries counts failed attempts. A custom handler receives that count and
                // startTime, and its return value decides whether to retry.
                tries++;

                //Process networking error with a specific handler if defined
                if (customNetworkErrorHandler != null)
                {
                    doRequest = customNetworkErrorHandler(request.error, requestData, tries, startTime);
                }
                else
                {
                    //Process networking error with the default built-in handler
                    if (DateTime.Now.Subtract(startTime).TotalSeconds > HttpRequestDispatcher.MaximumWaitTime)
                        tries = HttpRequestDispatcher.MaximumTries; //Skip to error processing

                    if (tries >= HttpRequestDispatcher.MaximumTries)
                    {
                        DebugUtil.Error("Server request failed with error: " + request.error);

                        if (DefaultOnNetworkErrorHandler != null)
                        {
                            DefaultOnNetworkErrorHandler(request.error, requestData, responseHandler);
                        }
                    }
                    else
                    {
                        // The retry starts on the next loop pass with no delay.
                        doRequest = true;
                    }
                }
            }
        }

        yield break;
    }

    private JSONObject GetJsonFromGZIP(byte[] bytes)
    {
        byte[] unzippedData = Decompress(bytes);
        string response = System.Text.Encoding.UTF8.GetString(unzippedData);
        Logger.Log("Request response: " + response);
        return JSONObject.Parse(response);
    }
    /// <summary>
    /// Reads the gzip stream in 1024-byte chunks until Read returns 0, then returns everything
    /// collected.
    /// </summary>
    public static byte[] Decompress(byte[] zippedData)
    {

        MemoryStream memStreamIn = new MemoryStream(zippedData);
        GZipStream zipStream = new GZipStream(memStreamIn, CompressionMode.Decompress);
        MemoryStream outputMemStream = new MemoryStream();
        byte[] buffer = new byte[1024];

        while (true)
        {
            int size = zipStream.Read(buffer, 0, buffer.Length);
            if (size > 0)
                outputMemStream.Write(buffer, 0, size);
            else
                break;
        }
        zipStream.Close();
        return outputMemStream.ToArray();
    }
    
    /// <summary>
    /// The inner using disposes the DeflateStream before ToArray, which writes the final compressed
    /// block; reading dest before that could give incomplete data. The output is raw deflate, which
    /// matches the "deflate" Content-Encoding header.
    /// </summary>
    public static byte[] Compress(byte[] original)
    {
        using (MemoryStream dest = new MemoryStream())
        {
            using (var stream = new DeflateStream(dest, CompressionMode.Compress))
            {
                stream.Write(original, 0, original.Length);
            }
            return dest.ToArray();
        }
    }
}
