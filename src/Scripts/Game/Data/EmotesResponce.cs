using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// An emote sent by a player. The opponent's emotes are shown; the echo of the local player's
    /// own emote is ignored.
    /// </summary>
    public class EmotesResponce : BaseResponse
    {
        private string _messageId;
        private int _index;

        public EmotesResponce()
        {
        }

        public string MessageId
        {
            get { return _messageId; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            json.GetField(ref _messageId, TYPE_KEY_MESSAGEID, s => _messageId = null);
            json.GetField(ref _index, TYPE_KEY_INDEX, s => _index = -1);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new EmotesResponce();
        }

        public override void Perfom()
        {
            if (_messageId == null || _index == GameManager.Instance.PlayerIndex)
            {
                return;
            }

            GameManager.Instance.ShowEmote(_messageId);
        }
    }
}
