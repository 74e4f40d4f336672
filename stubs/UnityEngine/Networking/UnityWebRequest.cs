// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: real HTTP whose operation completes on the main loop.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();
        private byte[] _body;
        private HttpResult _result;
        private CancellationTokenSource _cancel;
        private UnityWebRequestAsyncOperation _operation;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            // Every request gets a DownloadHandlerBuffer here; in Unity this two-argument
            // constructor attaches no download handler, and only helpers such as Get add one.
            downloadHandler = new DownloadHandlerBuffer();
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST");
            request._body = formData.data;
            foreach (KeyValuePair<string, string> header in formData.headers)
            {
                request._headers[header.Key] = header.Value;
            }
            return request;
        }

        public string GetResponseHeader(string name)
        {
            string value;
            return _result != null && _result.Headers.TryGetValue(name, out value) ? value : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be changed");
            }
            _operation = new UnityWebRequestAsyncOperation(this);
            _cancel = HttpExchange.Start(method, url, _body, _headers, result =>
            {
                _result = result;
                if (downloadHandler != null)
                {
                    downloadHandler.Received = result.Body;
                }
                _operation.Complete();
            });
            return _operation;
        }

        [Obsolete("Use SendWebRequest")]
        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        public bool isDone
        {
            get { return _result != null; }
        }

        public long responseCode
        {
            get { return _result == null ? 0 : _result.StatusCode; }
        }

        public bool isNetworkError
        {
            get { return _result != null && _result.NetworkError; }
        }

        public bool isHttpError
        {
            get { return _result != null && _result.StatusCode >= 400; }
        }

        public string error
        {
            get { return _result == null ? null : _result.Error; }
        }

        public void Abort()
        {
            if (_cancel != null && !isDone)
            {
                _cancel.Cancel();
            }
        }

        /// <summary>
        /// Dispose only aborts here; Unity's Dispose also releases the request's native resources
        /// and, by default, its download and upload handlers.
        /// </summary>
        public void Dispose()
        {
            Abort();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }
    }

    public abstract class DownloadHandler
    {
        internal byte[] Received = new byte[0];

        public byte[] data
        {
            get { return Received; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(Received); }
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
