using System;
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Game.XSF
{
    /// <summary>
    /// Sends account requests (registration, password recovery, profile merge) to the server's
    /// HTTP API; each runs as its own coroutine.
    /// </summary>
    public class RequestsController : SimpleSingleton<RequestsController>
    {
        protected RequestsController()
        {
        }

        public void CreateRequest(string path, Dictionary<string, string> fields, Action<WWWResponse> onResult, WWWRequest.UrlType urlType)
        {
            var request = new WWWRequest(path, fields, onResult, urlType);
            UnitySingleton<HelperCoroutine>.Instance.StartCoroutine(request.Send());
        }
    }
}
