/*
 * Parses a tutorial-completion reply into a result code, the completed tutorial id and a reward
 * collection. Perfom then grants the rewards under the tutorial analytics source and marks the
 * tutorial complete in UserState. Both steps run only when the result code is 0.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Common;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.User;

namespace Assets.Scripts.Game.Tutorial
{
    public class CompleteTutorialResponse : BaseResponse
    {
        private RewardCollection _rewards;
        private string _completedTutorialId;
        private int _rc;

        public override IResponse CreateInstance()
        {
            return new CompleteTutorialResponse();
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);

            // A missing rc defaults to 0, which Perfom treats as success.
            json.GetField(ref _rc, "rc", s => _rc = 0);
            // A missing tutorial id leaves null, and that null is still passed to CompleteTutorial
            // when rc is 0.
            json.GetField(ref _completedTutorialId, TYPE_KEY_TUTORIAL_ID, s => _completedTutorialId = null);
            _rewards = new RewardCollection(json[TYPE_KEY_REWARDS]);
            InProgress = false;
            return this;
        }

        public override void Perfom()
        {
            if (_rc == 0 && _rewards != null)
            {
                _rewards.AddRewards(ConcreteAnalyticsEvents.TUTORIAL_SOURCE);
            }
            if (_rc == 0)
            {
                SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>().CompleteTutorial(_completedTutorialId);
            }
        }
    }
}
