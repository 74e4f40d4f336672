/*
 * Static helpers for the referral screens. One maps server status strings to ReferralStatus
 * values, and another maps statuses to lowercase keys. Unknown input falls back to Novice and
 * "novice". The remaining helpers convert a second count to whole days, hours or minutes.
 */
namespace Assets.Scripts.Game.Data.Referals
{
    public class ReferralsConsts
    {
        public static ReferralStatus GetReferralStatus(string status)
        {
            // A null string also falls to the default case, so this returns Novice for a missing
            // type.
            switch (status)
            {
                case "newbiestatus":
                    return ReferralStatus.Novice;
                case "traineestatus":
                    return ReferralStatus.Trainee;
                case "professionalstatus":
                    return ReferralStatus.Professional;
                default:
                    return ReferralStatus.Novice;
            }
        }

        public static string GetStringKeyByStatus(ReferralStatus status)
        {
            switch (status)
            {
                case ReferralStatus.Novice:
                    return "novice";
                case ReferralStatus.Trainee:
                    return "trainee";
                case ReferralStatus.Professional:
                    return "professional";
                default:
                    return "novice";
            }
        }

        public static int SecondsToDays(int seconds)
        {
            // Integer division truncates at each step. For example, 172799 becomes 2879 minutes,
            // then 47 hours, then 1 day.
            return seconds / 60 / 60 / 24;
        }

        public static int SecondsToHours(int seconds)
        {
            // For example, 5399 seconds gives 89 minutes and then 1 hour; the remainder is
            // dropped.
            return seconds / 60 / 60;
        }

        public static int SecondsToMinutes(int seconds)
        {
            return seconds / 60;
        }
    }
}
