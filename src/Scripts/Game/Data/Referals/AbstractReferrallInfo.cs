/*
 * Base for the referral status variants: a status set by subclasses plus a JSON initializer.
 */
namespace Assets.Scripts.Game.Data.Referals
{
    public abstract class AbstractReferrallInfo
    {
        public ReferralStatus Status { get; protected set; }

        public abstract void Init(JSONObject obj);
    }
}
