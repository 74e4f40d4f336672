/*
 * Applies a quest completion reply. On a zero result code, the user's money is updated from the
 * reply's money node. When the signature holds a whole number, a credits reward analytics event is
 * sent for that amount.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class CompleteQuestResponse : BaseResponse
    {
        private JSONObject _money;
        private int _rc;
        private string _signature;

        public CompleteQuestResponse()
        {
        }

        public override IResponse Init(JSONObject json)
        {
            // A missing rc becomes -1, so nothing is applied in Perfom.
            json.GetField(ref _rc, "rc", delegate(string s) { _rc = -1; });
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            json.GetField(ref _signature, "signature", delegate(string s) { _signature = null; });

            _money = json[TYPE_KEY_MONEY];
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new CompleteQuestResponse();
        }

        public override void Perfom()
        {
            var data = GlobalManager.Instance.Requests["userstate"] as UserState;
            if (_rc == 0)
            {
                data.UpdateMoney(_money);
                int reward = 0;
                // For example, a signature of "50" reports a reward of 50. A null or non-numeric
                // signature makes TryParse fail, and no event is sent.
                if(int.TryParse(_signature, out reward))
                    ConcreteAnalyticsEvents.Reward(ConcreteAnalyticsEvents.CURRENCY_REWARD, "credits", reward, ConcreteAnalyticsEvents.QUEST_SOURCE);
            }
        }
    }
}
