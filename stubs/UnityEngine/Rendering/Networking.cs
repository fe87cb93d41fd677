// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (the engine is not on this machine): the request
// is made for real with HttpClient, which honours the http_proxy setting, on a background task; the next frame
// waits for its answer and completes the operation that a coroutine waits on, so runs repeat exactly.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data = new byte[0];

        public byte[] data => m_Data;
        public string text => Encoding.UTF8.GetString(m_Data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        internal void Finish() => Complete();
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        static readonly HttpClient s_Client = new HttpClient();
        static readonly List<UnityWebRequest> s_Sent = new List<UnityWebRequest>();

        static UnityWebRequest()
        {
            Runtime.onFrame += _ =>
            {
                var sent = s_Sent.ToArray();
                s_Sent.Clear();
                foreach (var request in sent)
                {
                    // Every request sent since the last frame is waited on here, blocking the
                    // frame until its answer or failure arrives, so it always completes on the
                    // next frame; Unity keeps the frame running, and a request there may take many
                    // frames.
                    request.m_Task.Wait();
                    request.m_Operation.Finish();
                }
            };
        }

        UnityWebRequestAsyncOperation m_Operation;
        Task m_Task;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        /// <summary>
        /// The upload handler is ignored, so no request body is sent, unlike Unity, which uploads
        /// the handler's data.
        /// </summary>
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, object uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        [Obsolete("UnityWebRequest.isError has been renamed to isNetworkError for clarity.")]
        public bool isError => isNetworkError;

        [Obsolete("Use SendWebRequest.")]
        public AsyncOperation Send() => SendWebRequest();

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Task = Task.Run(Perform);
            s_Sent.Add(this);
            return m_Operation;
        }

        async Task Perform()
        {
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                using var cts = timeout > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new System.Threading.CancellationTokenSource();
                using HttpResponseMessage response = await s_Client.SendAsync(message, cts.Token);
                responseCode = (long)response.StatusCode;
                byte[] body = await response.Content.ReadAsByteArrayAsync(cts.Token);
                if (downloadHandler != null) downloadHandler.m_Data = body;
                if (responseCode >= 400) error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
            }
            catch (OperationCanceledException)
            {
                isNetworkError = true;
                error = "Request timeout";
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            if (downloadHandler != null) downloadHandler.isDone = true;
            isDone = true;
        }

        /// <summary>
        /// Does nothing and the request runs to its end, unlike Unity's Abort, which halts a
        /// request in progress.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }
}
