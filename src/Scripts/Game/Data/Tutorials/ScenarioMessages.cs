/*
 * Reads a tutorial step that is only a list of other steps. Init builds each entry through the
 * GlobalManager request registry according to its type. Perfom enqueues the built steps on the
 * GameManager in JSON order, then empties the list.
 */
using System.Collections.Generic;
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Scenario;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.Log;
using P31RestKit;
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.Game.Data.Tutorials
{
    public class ScenarioMessages : BaseResponse
    {
        private readonly List<IResponse> _messagesList = new List<IResponse>();

        #region Implementation of IResponse

        public override IResponse Init(JSONObject json)
        {
            var list = json["list"];
            for (var i = 0; i < list.Count; i++)
            {
                string messageType = string.Empty;
                list[i].GetField(ref messageType, TYPE_KEY_TYPE, s => messageType = null);
                ScLogger.I(string.Empty + list[i].ToString(), Log.ScLogger.ModuleType.GameSocket);

                // Entries without a type, or with an unregistered type, are logged and skipped, so
                // the rest of the list still loads.
                if (messageType != null && SimpleSingleton<GlobalManager>.Instance.Requests.ContainsKey(messageType))
                {
                    var request = SimpleSingleton<GlobalManager>.Instance.Requests[messageType];
                    var data = list[i];
                    var response = request.Create(data, false);
                    _messagesList.Add(response);
                }
                else
                    ScLogger.E("Unknown message: " + messageType, ScLogger.ModuleType.GameSocket);
            }

            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ScenarioMessages();
        }

        public override void Perfom()
        {
            for (var i = 0; i < _messagesList.Count; i++)
            {
                var response = _messagesList[i];
                NoSingleton<GameManager>.Instance.EnqueueMessage(response);
            }

            // Because of this clear, a second Perfom queues nothing. Init appends without
            // clearing, so re-initialising the instance adds to any steps not yet performed.
            _messagesList.Clear();
        }
        #endregion
    }

}
