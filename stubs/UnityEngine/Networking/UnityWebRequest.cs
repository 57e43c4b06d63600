// Stand-in for Unity's UnityWebRequest: performed synchronously over real HTTP when sent (host rewritten to env STUBS_WEB_BASE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        public UnityWebRequest(string url) : this(url, kHttpVerbGET)
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        // Seconds; 0 waits for ever.
        public int timeout { get; set; }

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public Result result { get; private set; } = Result.InProgress;

        public bool isNetworkError
        {
            get { return result == Result.ConnectionError; }
        }

        public bool isHttpError
        {
            get { return result == Result.ProtocolError; }
        }

        public void SetRequestHeader(string name, string value)
        {
            m_Headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // The request runs to completion and blocks the caller before this returns, so the
            // operation is already done, whereas in Unity SendWebRequest returns at once and the
            // request completes over later frames.
            Perform();
            return new UnityWebRequestAsyncOperation(this);
        }

        [Obsolete("Use SendWebRequest.")]
        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        /// <summary>
        /// Disposing does nothing here, whereas Unity's Dispose releases the request and, by
        /// default, its upload and download handlers.
        /// </summary>
        public void Dispose()
        {
        }

        void Perform()
        {
            string target = url;
            string webBase = Environment.GetEnvironmentVariable("STUBS_WEB_BASE");
            using var cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            try
            {
                if (!string.IsNullOrEmpty(webBase))
                {
                    target = webBase.TrimEnd('/') + new Uri(url).PathAndQuery;
                }
                var message = new HttpRequestMessage(new HttpMethod(method), target);
                if (uploadHandler != null && method != kHttpVerbGET)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data);
                    if (uploadHandler.contentType != null)
                    {
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                }
                foreach (var header in m_Headers)
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        message.Content?.Headers.Remove(header.Key);
                        message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    else
                    {
                        message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using HttpResponseMessage response = s_Client.Send(message, cancel.Token);
                var body = new MemoryStream();
                response.Content.ReadAsStream(cancel.Token).CopyTo(body);
                responseCode = (long)response.StatusCode;
                if (downloadHandler != null)
                {
                    downloadHandler.m_Data = body.ToArray();
                }
                // Any code outside 200–299 counts as a protocol error here, for example an
                // unfollowed 304, whereas Unity reports a protocol error only for codes of 400 or
                // more.
                bool ok = responseCode >= 200 && responseCode < 300;
                error = ok ? null : "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                result = ok ? Result.Success : Result.ProtocolError;
            }
            catch (OperationCanceledException)
            {
                Fail("Request timeout");
            }
            catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.NameResolutionError)
            {
                Fail("Cannot resolve destination host");
            }
            catch (Exception)
            {
                Fail("Cannot connect to destination host");
            }
        }

        void Fail(string message)
        {
            responseCode = 0;
            error = message;
            result = Result.ConnectionError;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
            isDone = true;
        }

        public UnityWebRequest webRequest { get; }
    }
}
