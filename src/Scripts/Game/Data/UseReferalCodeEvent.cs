/*
 * Handles the answer to entering a referral code. Init reads the result code and type, then builds
 * a TraineeReferralInfo from the "referral_status" node. Perfom picks a popup by code: 0 shows the
 * mentorship confirmation, 2 shows the sorry-trainee popup, and any other code shows an
 * invalid-or-outdated-code message.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Interfaces;
    using Assets.Scripts.Localization;
    using Assets.Scripts.Popups;

    public class UseReferalCodeEvent : BaseResponse
    {
        private int _rc;

        public Referals.TraineeReferralInfo Referal { get; private set; }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", s => _rc = 0);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            // The trainee info is built from this nested node and not from the top-level object,
            // unlike in the status response.
            var traineeObj = json["referral_status"];
            Referal = new Referals.TraineeReferralInfo();
            Referal.Init(traineeObj);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new UseReferalCodeEvent();
        }

        public override void Perfom()
        {
            if (_rc == 0)
            {
                // The referral status is requested only from the popup's callback, so the refresh
                // follows the popup rather than running right away.
                PopupController.Instance.ShowMentorshipConfirmedPopup(() => UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetReferralStatus());
            }
            else if (_rc == 2)
            {
                PopupController.Instance.ShowSorryTraineePopup();
            }
            else
            {
                // The information popup is shown first and then given its text through its
                // component.
                var popup = PopupController.Instance.ShowInformationPopup().GetComponent<InformationPopup>();
                popup.SetContentText(Strings.Instance.GetString("invalid_or_outdated_code"));
            }
        }
    }
}
