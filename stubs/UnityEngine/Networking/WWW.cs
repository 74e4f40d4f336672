// Stand-in for Unity's UnityEngine.WWW and WWWForm: real HTTP started at once, its result shown on a later frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

// Yield a WWW in a coroutine to wait for it.
namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly string _url;
        private CancellationTokenSource _cancel;
        private HttpResult _result;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        /// <summary>Posts postData with the headers (a GET when postData is null).</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            _url = url;
            _cancel = HttpExchange.Start(postData == null ? "GET" : "POST", url, postData, headers, result => _result = result);
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return _result != null; }
        }

        /// <summary>
        /// Only 0 or 1 here; Unity reports fractional download progress in between.
        /// </summary>
        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        /// <summary>Null after a 2xx answer; otherwise "404 Not Found" and the like, or what made the request fail.</summary>
        public string error
        {
            get { return _result == null ? null : _result.Error; }
        }

        public byte[] bytes
        {
            get { return _result == null ? new byte[0] : _result.Body; }
        }

        /// <summary>
        /// Always decoded as UTF-8 here; Unity takes the charset from the Content-Type header when
        /// one is given.
        /// </summary>
        public string text
        {
            get
            {
                byte[] body = bytes;
                int skip = body.Length >= 3 && body[0] == 0xEF && body[1] == 0xBB && body[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(body, skip, body.Length - skip);
            }
        }

        [Obsolete("Please use WWW.text instead")]
        public string data
        {
            get { return text; }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return _result == null ? new Dictionary<string, string>() : new Dictionary<string, string>(_result.Headers); }
        }

        /// <summary>Aborts a request still in flight; its result is dropped.</summary>
        public void Dispose()
        {
            if (_cancel != null && !isDone)
            {
                _cancel.Cancel();
            }
            _cancel = null;
        }

        /// <summary>URL-encodes a string (spaces become '+').</summary>
        public static string EscapeURL(string s)
        {
            return EscapeURL(s, Encoding.UTF8);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null)
            {
                return null;
            }
            return s.Length == 0 ? "" : Encoding.ASCII.GetString(WebUtility.UrlEncodeToBytes(e.GetBytes(s), 0, e.GetByteCount(s)));
        }
    }

    /// <summary>Fields posted as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public WWWForm()
        {
        }

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                StringBuilder body = new StringBuilder();
                foreach (KeyValuePair<string, string> field in _fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(WWW.EscapeURL(field.Key)).Append('=').Append(WWW.EscapeURL(field.Value));
                }
                return Encoding.ASCII.GetBytes(body.ToString());
            }
        }
    }
}
