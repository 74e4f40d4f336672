/*
 * Holds a professional's referral data. Init reads the referral code and the slot count, using an
 * empty string and 0 as fallbacks. It then builds one TraineeReferralInfo per element of the
 * "trainees" array and appends it to the Trainers list.
 */
namespace Assets.Scripts.Game.Data.Referals
{
    using System.Collections.Generic;

    public class ProfessionalReferralInfo : AbstractReferrallInfo
    {
        private string _referralCode;
        private int _slotsCount;
        /// <summary>
        /// Readonly and never cleared: each Init call appends, so initializing one instance twice
        /// would list every trainee twice.
        /// </summary>
        private readonly List<TraineeReferralInfo> _trainers = new List<TraineeReferralInfo>();

        public ProfessionalReferralInfo()
        {
            Status = ReferralStatus.Professional;
        }

        public string ReferralCode
        {
            get { return _referralCode; }
        }

        public int SlotsCount
        {
            get { return _slotsCount; }
        }

        public List<TraineeReferralInfo> Trainers
        {
            get { return _trainers; }
        }

        public override void Init(JSONObject obj)
        {
            obj.GetField(ref _referralCode, "referral_code", s => _referralCode = string.Empty);
            obj.GetField(ref _slotsCount, "slots_count", s => _slotsCount = 0);
            var traineeListObject = obj["trainees"];
            // A missing or non-array "trainees" node leaves the list empty rather than failing.
            if (traineeListObject != null && traineeListObject.IsArray)
            {
                for (var i = 0; i < traineeListObject.Count; i++)
                {
                    var trainee = new TraineeReferralInfo();
                    trainee.Init(traineeListObject[i]);
                    Trainers.Add(trainee);
                }
            }
        }
    }
}
