/*
 * The constructor builds the address from the base for the UrlType plus the path. Send, run as a
 * coroutine, posts the fields as a form, waits for the answer and wraps it in a WWWResponse. A
 * transport error or a non-object answer gives RC -1; otherwise RC is the answer's rc. The
 * callback gets one response per Send.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.ClientServerInteraction;
using Assets.Scripts.Log;
using UnityEngine;

namespace Assets.Scripts.Game.XSF
{
    /// <summary>
    /// One form POST to the server's HTTP API; the answer is parsed into a WWWResponse and handed
    /// to the callback on the main loop.
    /// </summary>
    public class WWWRequest
    {
        /// <summary>
        /// Which base address the request path is relative to.
        /// </summary>
        public enum UrlType
        {
            AuthUrl
        }

        private readonly string _url;
        private readonly Dictionary<string, string> _fields;
        private readonly Action<WWWResponse> _onResult;

        public WWWRequest(string path, Dictionary<string, string> fields, Action<WWWResponse> onResult, UrlType urlType)
        {
            _url = GetBaseUrl(urlType) + path;
            // A null field set becomes an empty one, so Send can still enumerate it and posts an
            // empty form.
            _fields = fields ?? new Dictionary<string, string>();
            _onResult = onResult;
        }

        public string Url
        {
            get { return _url; }
        }

        public IEnumerator Send()
        {
            var form = new WWWForm();
            foreach (KeyValuePair<string, string> field in _fields)
            {
                // A null value is sent as an empty string, so every key still reaches the form.
                form.AddField(field.Key, field.Value ?? string.Empty);
            }

            var www = new WWW(_url, form);
            // The coroutine resumes here only once the WWW has finished, whether it succeeded or
            // failed.
            yield return www;

            WWWResponse response;
            if (!string.IsNullOrEmpty(www.error))
            {
                ScLogger.W("Request " + _url + " failed: " + www.error, ScLogger.ModuleType.Server);
                response = new WWWResponse(WWWResponse.REQUEST_FAILED_RC, null, www.error);
            }
            else
            {
                var json = new JSONObject(www.text);
                // A body parsed as null or without a keys list is not treated as an object answer:
                // it fails with RC -1 but keeps the parsed data.
                if (json.IsNull || json.keys == null)
                {
                    ScLogger.W("Request " + _url + " answered with no JSON object", ScLogger.ModuleType.Server);
                    response = new WWWResponse(WWWResponse.REQUEST_FAILED_RC, json, "invalid answer");
                }
                else
                {
                    int rc = 0;
                    // If rc is missing, the failure callback keeps rc at 0, so an object answer
                    // without rc counts as rc 0.
                    json.GetField(ref rc, "rc", s => rc = 0);
                    response = new WWWResponse(rc, json, null);
                }
            }

            if (_onResult != null)
            {
                _onResult(response);
            }
        }

        /// <summary>
        /// Every UrlType, and any value outside the enum, maps to the auth server address.
        /// </summary>
        private static string GetBaseUrl(UrlType urlType)
        {
            switch (urlType)
            {
                case UrlType.AuthUrl:
                    return ClientServerConst.AUTH_SERVER_URL;
            }
            return ClientServerConst.AUTH_SERVER_URL;
        }
    }
}
