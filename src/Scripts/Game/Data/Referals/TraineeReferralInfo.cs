/*
 * Holds one trainee's referral data: name, rank, mentor name, training deadline and target level.
 * Init reads these from JSON, with an empty string or 0 as the fallback for each field. The same
 * type serves both as an element of a professional's trainee list and as the top-level status of a
 * trainee account.
 */
namespace Assets.Scripts.Game.Data.Referals
{
    public class TraineeReferralInfo : AbstractReferrallInfo
    {
        private string _name;

        private int _rank;

        private string _mentorName;

        private int _deadline;

        private int _target;

        public TraineeReferralInfo()
        {
            Status = ReferralStatus.Trainee;
        }

        public string Name
        {
            get { return _name; }
        }

        public int Rank
        {
            get { return _rank; }
        }

        public string MentorName
        {
            get { return _mentorName; }
        }

        public int Deadline
        {
            get { return _deadline; }
        }

        /// <summary>
        /// Exposes the value read from "target_level".
        /// </summary>
        public int TargetLevel
        {
            get { return _target; }
        }

        public override void Init(JSONObject obj)
        {
            obj.GetField(ref _name, "trainee_name", s => _name = string.Empty);
            obj.GetField(ref _rank, "rank", s => _rank = 0);
            obj.GetField(ref _mentorName, "mentor_name", s => _mentorName = string.Empty);
            obj.GetField(ref _deadline, "training_deadline", s => _deadline = 0);
            obj.GetField(ref _target, "target_level", s => _target = 0);
        }
    }
}
