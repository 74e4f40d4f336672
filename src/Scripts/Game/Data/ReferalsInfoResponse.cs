/*
 * Parses the referral status response. Init reads the result code and type, maps the type to a
 * status, creates the matching info variant and initializes that variant from the same top-level
 * JSON. Perfom stores this response in the global request registry under "referalstatus",
 * replacing any earlier one. If the topmost popup has a settings controller, Perfom then tells it
 * to refresh its referral display.
 */
using Assets.Scripts.Game.Data.Referals;

namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Game.Interfaces;

    public class ReferalsInfoResponse : BaseResponse
    {
        private int _rc;

        public AbstractReferrallInfo ReferrralInfo { get; private set; }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", s => _rc = 0);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            // An unknown or null type maps to Novice, so the switch below always assigns
            // ReferrralInfo before Init is called on it. For example, "traineestatus" yields a
            // TraineeReferralInfo that reads "trainee_name" and the other trainee fields from this
            // same object.
            var referralStatus = ReferralsConsts.GetReferralStatus(_type);

            switch (referralStatus)
            {
                case ReferralStatus.Novice:
                    ReferrralInfo = new NoviceReferralInfo();
                    break;
                case ReferralStatus.Trainee:
                    ReferrralInfo = new TraineeReferralInfo();
                    break;
                case ReferralStatus.Professional:
                    ReferrralInfo = new ProfessionalReferralInfo();
                    break;
            }
            ReferrralInfo.Init(json);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ReferalsInfoResponse();
        }

        public override void Perfom()
        {
            // Other code reads the latest status by this key, so each new response overwrites the
            // previous one.
            Engine.SimpleSingleton<GlobalManager>.Instance.Requests["referalstatus"] = this;

            var curPopup = Engine.SimpleSingleton<Popups.PopupController>.Instance.GetLast();
            if (curPopup != null)
            {
                // Only the settings popup reacts. Any other popup on top, or no popup, means no
                // refresh happens here.
                var popup = curPopup.GetComponent<Popups.SettingsPopupController>();
                if (popup != null)
                    popup.OnReferalsUpdated();
            }

        }
    }
}
