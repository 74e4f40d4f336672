/*
 * Holds the global referral parameters. Init reads the target level and training time, and wraps
 * the "trainee_awards" node in a RewardCollection. Perfom does nothing, so callers read the values
 * straight from the instance.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Game.Interfaces;

    public class ReferralGlobalParams : BaseResponse
    {
        private int _targetlevel;

        private int _trainingTime;

        private RewardCollection _traineeReward;

        public int TargetLevel
        {
            get { return _targetlevel; }
        }

        public int TrainingTime
        {
            get { return _trainingTime; }
        }

        /// <summary>
        /// The three reward getters delegate to the collection built in Init, so Init must run
        /// before any of them is read.
        /// </summary>
        public int TraineeRewardsScrap
        {
            get { return _traineeReward.GetScrapReward(); }
        }

        public int TraineeRewardsBoosters
        {
            get { return _traineeReward.GetBoostersReward(); }
        }

        public int TraineeRewardsCredits
        {
            get { return _traineeReward.GetCreditsReward(); }
        }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _targetlevel, "target_level", s => _targetlevel = 0);
            json.GetField(ref _trainingTime, "training_time", s => _trainingTime = 0);
            // Scrap, boosters and credits for a trainee all come from this one node.
            _traineeReward = new RewardCollection(json["trainee_awards"]);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ReferralGlobalParams();
        }

        public override void Perfom()
        {
        }
    }
}
