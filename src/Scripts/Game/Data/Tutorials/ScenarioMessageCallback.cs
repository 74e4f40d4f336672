/*
 * Reads a tutorial step that holds back a Commissar message until the game reports an energize
 * event, by storing the message's Perfom as a GameManager callback.
 */
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using P31RestKit;
using UnityEngine;

namespace Assets.Scripts.Game.Data.Tutorials
{
    public class ScenarioMessageCallback : BaseResponse
    {
        private ScenarioMessage _message;
        string _callbackType;

        #region Implementation of IResponse

        public override IResponse Init(JSONObject json)
        {
            // The nested message is built through the scenario_message request and then cast, so
            // that registry entry must produce a ScenarioMessage.
            _message = (ScenarioMessage)(SimpleSingleton<GlobalManager>.Instance.Requests["scenario_message"].Create(json[TYPE_KEY_MESSAGE], false));
            json.GetField(ref _callbackType, TYPE_KEY_CALLBACK, s => _callbackType = null);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ScenarioMessageCallback();
        }

        public override void Perfom()
        {
            // Only the energize callback type is handled. It replaces any earlier
            // OnEnergizeCallback, and other types do nothing.
            if (_callbackType == "energize")
            {
                NoSingleton<GameManager>.Instance.OnEnergizeCallback = () => { _message.Perfom(); };
            }
        }
        #endregion
    }
}
