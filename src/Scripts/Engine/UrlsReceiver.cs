/*
 * Runs the fetch as a coroutine on the shared HelperCoroutine object, because this plain singleton
 * has no MonoBehaviour of its own. LoadUrls starts the fetch. InProgress stays true while it runs,
 * and AnyErrors gives the outcome once it ends, so callers poll these flags. An answer is accepted
 * only if it is a JSON object whose rc field is 0 or absent.
 */
using System.Collections;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Helpers;
using Assets.Scripts.Log;
using UnityEngine;

namespace Assets.Scripts.Engine
{
    /// <summary>
    /// Fetches the list of service addresses (web, api, socket) from SC_URLS. Until it has them the
    /// addresses are null and ClientServerConst falls back to its fixed hosts. A failed fetch is
    /// retried a few times before AnyErrors is raised; once loaded, later calls do nothing.
    /// </summary>
    public class UrlsReceiver : SimpleSingleton<UrlsReceiver>
    {
        private const int ATTEMPTS = 3;
        private const float RETRY_DELAY = 1f;

        private bool _loaded;

        protected UrlsReceiver()
        {
        }

        public string SocketUrl { get; private set; }

        public string ApiUrl { get; private set; }

        public string WebUrl { get; private set; }

        public bool InProgress { get; private set; }

        public bool AnyErrors { get; private set; }

        public void LoadUrls()
        {
            // Stops a second coroutine from starting. After a failure, _loaded is still false, so
            // a new call begins a fresh round of attempts.
            if (_loaded || InProgress)
            {
                return;
            }

            InProgress = true;
            // Cleared so that a retry after a failure does not keep reporting the old error while
            // it runs.
            AnyErrors = false;
            UnitySingleton<HelperCoroutine>.Instance.StartCoroutine(LoadUrlsCoroutine());
        }

        private IEnumerator LoadUrlsCoroutine()
        {
            string error = null;
            // With 3 attempts and a 1 s delay, the sequence is: request, wait 1 s, request, wait 1
            // s, request. That is at most two waits on top of the request times.
            for (int attempt = 0; attempt < ATTEMPTS; attempt++)
            {
                if (attempt > 0)
                {
                    yield return new WaitForSeconds(RETRY_DELAY);
                }

                var request = new WWW(ClientServerConst.SC_URLS);
                yield return request;

                error = request.error;
                if (string.IsNullOrEmpty(error))
                {
                    // A transport error skips parsing. Otherwise Apply's result becomes the error,
                    // and null means success.
                    error = Apply(request.text);
                }
                if (error == null)
                {
                    _loaded = true;
                    InProgress = false;
                    ScLogger.I("Service urls: web=" + WebUrl + " api=" + ApiUrl + " socket=" + SocketUrl, ScLogger.ModuleType.Server);
                    yield break;
                }
                ScLogger.W("Service urls request failed: " + error, ScLogger.ModuleType.Server);
            }

            // error holds the reason from the last attempt only.
            ScLogger.E("Service urls are not available: " + error, ScLogger.ModuleType.Server);
            AnyErrors = true;
            InProgress = false;
        }

        /// <summary>
        /// Returns null on success, otherwise what is wrong with the answer.
        /// </summary>
        private string Apply(string text)
        {
            var json = new JSONObject(text);
            if (json.IsNull || json.keys == null)
            {
                return "not a JSON object";
            }
            // rc is read as a number and truncated to int. An answer with rc 2 fails with the
            // message "rc 2".
            if (json.HasField("rc") && (int)json["rc"].n != 0)
            {
                return "rc " + (int)json["rc"].n;
            }

            // A missing or empty key leaves that URL null, yet the load still counts as
            // successful.
            WebUrl = ReadUrl(json, ClientServerConst.WEB_URL_KEY);
            ApiUrl = ReadUrl(json, ClientServerConst.API_URL_KEY);
            SocketUrl = ReadUrl(json, ClientServerConst.WSOCKET_URL_KEY);
            return null;
        }

        private static string ReadUrl(JSONObject json, string key)
        {
            string url = null;
            json.GetField(ref url, key, s => url = null);
            // An empty string is treated the same as a missing key.
            return string.IsNullOrEmpty(url) ? null : url;
        }
    }
}
