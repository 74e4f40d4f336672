namespace Assets.Scripts.Game.Data.Referals
{
    /// <summary>
    /// The player's rank in the referral programme.
    /// </summary>
    public enum ReferralStatus
    {
        Novice,
        Trainee,
        Professional
    }
}
