// Stand-in for Unity's UnityEngine.WWW and UnityWebRequest transport: real HTTP with one shared HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

// Requests run on a background task and are delivered on the main loop (EngineLoop.Post); each URL is rewritten for
// the GAME_SERVER setting first.
namespace UnityEngine
{
    /// <summary>What came back from one request.</summary>
    internal sealed class HttpResult
    {
        public long StatusCode;
        public byte[] Body = new byte[0];
        public string Error;
        public bool NetworkError;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    internal static class HttpExchange
    {
        // Cookies are sent only as the caller's own "Cookie" header, as the game does.
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseCookies = false });

        /// <summary>Starts the request at once; onDone runs on the main loop with the result unless cancelled.</summary>
        internal static CancellationTokenSource Start(string method, string url, byte[] body, Dictionary<string, string> headers,
            Action<HttpResult> onDone)
        {
            CancellationTokenSource cancel = new CancellationTokenSource();
            string target = EngineLoop.RewriteUrl(url);
            EngineLoop.BeginRequest();
            Task.Run(async () =>
            {
                HttpResult result = new HttpResult();
                try
                {
                    using (HttpRequestMessage request = Build(method, target, body, headers))
                    using (HttpResponseMessage response = await Client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                    {
                        result.StatusCode = (long)response.StatusCode;
                        result.Body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                        string status = "HTTP/" + response.Version.ToString(2) + " " + result.StatusCode + " " + response.ReasonPhrase;
                        result.Headers["STATUS"] = status;
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                        {
                            result.Headers[header.Key] = string.Join(", ", header.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                        {
                            result.Headers[header.Key] = string.Join(", ", header.Value);
                        }
                        if (!response.IsSuccessStatusCode)
                        {
                            result.Error = result.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    result.NetworkError = true;
                    // For failures the text is the .NET exception message, not the error strings
                    // Unity itself reports for unreachable or unresolvable hosts.
                    result.Error = e is OperationCanceledException && cancel.IsCancellationRequested ? "Request aborted" : e.Message;
                }
                finally
                {
                    // A cancelled request never calls onDone, so a WWW or UnityWebRequest aborted
                    // in flight never becomes done; Unity instead finishes an aborted
                    // UnityWebRequest with the error "Request aborted".
                    if (!cancel.IsCancellationRequested)
                    {
                        EngineLoop.Post(() => onDone(result));
                    }
                    EngineLoop.EndRequest();
                }
            });
            return cancel;
        }

        private static HttpRequestMessage Build(string method, string url, byte[] body, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url);
            string contentType = null;
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        contentType = header.Value;
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
            }
            return request;
        }
    }
}
