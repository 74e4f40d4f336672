/*
 * Novice referral variant. It fixes its status at construction, and its Init reads nothing from
 * JSON.
 */
namespace Assets.Scripts.Game.Data.Referals
{
    public class NoviceReferralInfo : AbstractReferrallInfo
    {
        public NoviceReferralInfo()
        {
            Status = ReferralStatus.Novice;
        }

        public override void Init(JSONObject obj)
        {
        }
    }
}
