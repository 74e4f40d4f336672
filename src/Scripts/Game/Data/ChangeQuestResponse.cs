/*
 * Carries the server's answer to a quest change request and applies it to the shared daily quest
 * state under "out.dailyquests". Init reads the result code, the signature used as the id of the
 * quest to replace, and an optional new quest. Perfom then acts on them.
 */
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class ChangeQuestResponse : BaseResponse
    {
        private int _rc;
        private Quest _quest;
        private string _uid;

        public ChangeQuestResponse()
        {
        }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            // A missing rc defaults to 1, so a reply without a code takes the non-zero branch in
            // Perfom and increments Changes.
            json.GetField(ref _rc, "rc", delegate(string s) { _rc = 1; });
            json.GetField(ref _uid, "signature", delegate(string s) { _uid = null; });

            _quest = null;
            if (json.HasField(TYPE_KEY_QUEST))
                _quest = new Quest().Init(json[TYPE_KEY_QUEST]) as Quest;

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ChangeQuestResponse();
        }

        public override void Perfom()
        {
            AllQuests data = GlobalManager.Instance.Requests["out.dailyquests"] as AllQuests;
            if (_rc == 0)
            {
                if (_quest != null)
                    data.ChangeQuest(_uid, _quest);
            }
            else
                data.Changes++;
        }
    }
}
