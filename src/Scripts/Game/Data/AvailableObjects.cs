/*
 * Unpacks a combined response whose objects array holds other responses. Each entry is routed by
 * its type field to the registered request, which is initialised and performed at once, so their
 * side effects happen in array order. Perfom stamps the authorization response's version into the
 * stored JSON. It then caches the JSON, encoded, to a file under the persistent data path, or
 * empties that file until the tutorial games are finished.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.FileManager;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class AvailableObjects : BaseResponse
    {
        private string _version;
        private bool _isLoaded;

        public AvailableObjects()
        {
        }

        public bool IsLoaded
        {
            get { return _isLoaded; }
        }

        public string Version
        {
            get { return _version; }
        }

        public override IResponse Init(JSONObject json)
        {
            JSONObject jsonObjects = json[TYPE_KEY_OBJECTS];
            json.GetField(ref _version, "version", (s) => { _version = null; });

            for (int i = 0; i < jsonObjects.Count; i++)
            {
                string type = null;

                // The entry's type picks the handler and must be a key registered in Requests.
                jsonObjects[i].GetField(ref type, TYPE_KEY_TYPE, (s) => { type = null; });
                UnityEngine.Debug.Log(type);
                // Init runs on the registered object itself rather than on a fresh one from
                // CreateInstance, so the registry holds the latest data.
                IResponse response = GlobalManager.Instance.Requests[type].Init(jsonObjects[i]);
                response.Perfom();
            }

            _isLoaded = true;
            json.GetField(ref _type, TYPE_KEY_TYPE, (s) => { _type = null; });
            ResponseJson = json;

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AvailableObjects();
        }

        public override void Perfom()
        {
            LobbyAuthorization l = (LobbyAuthorization) GlobalManager.Instance.Requests["out.authorization"];
            ResponseJson.AddField("version", l.Version);

            if (MainMenuManager.Instance.TutorialGamesFinished)
            {
                // The file is written through Encoder.EncodeString rather than as plain JSON.
                FileManager.WriteAllText(UnityEngine.Application.persistentDataPath + "/out.availableobjects", Encoder.EncodeString(ResponseJson.ToString()));
            }
            else
            {
                // An empty write replaces any earlier cache with an empty file.
                FileManager.WriteAllText(UnityEngine.Application.persistentDataPath + "/out.availableobjects", string.Empty);
            }
        }
    }
}
