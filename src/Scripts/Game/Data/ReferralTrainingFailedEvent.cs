/*
 * Reads only the type field and, when performed, shows the training-failed popup and requests a
 * fresh referral status.
 */
namespace Assets.Scripts.Game.Data
{
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game.Interfaces;
    using Assets.Scripts.Localization;
    using Assets.Scripts.Popups;

    public class ReferralTrainingFailedEvent : BaseResponse
    {
        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ReferralTrainingFailedEvent();
        }

        public override void Perfom()
        {
            PopupController.Instance.ShowInformationPopup(Strings.Instance.GetString("training_completed_fail"));
            // Refreshing the status lets screens that read the stored referral response replace
            // the outdated trainee state.
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.GetReferralStatus();
        }
    }
}
