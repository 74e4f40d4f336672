/*
 * A tutorial game action that reads a side, a message id and a type from JSON. When performed, it
 * asks the GameManager to show the tutorial emote with that id for that side, and it always
 * reports a playback time of two seconds.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Game.Data.Tutorials
{
    public class TutorialMessage : GameAction
    {
        private string _side;
        private string _messageId;

        public string MessageId
        {
            get { return _messageId; }
        }

        public override IResponse Init(JSONObject json)
        {
            // Each callback sets its field to null when the key cannot be read, so Perfom may pass
            // a null side or id to ShowTutorialEmote.
            json.GetField(ref _side, TYPE_KEY_SIDE, delegate(string s) { _side = null; });
            json.GetField(ref _messageId, TYPE_KEY_MESSAGEID, delegate(string s) { _messageId = null; });
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new TutorialMessage();
        }

        public override void Perfom()
        {
            NoSingleton<GameManager>.Instance.ShowTutorialEmote(_side, MessageId);
        }

        public override float GetTime()
        {
            return 2.0f;
        }
    }
}
