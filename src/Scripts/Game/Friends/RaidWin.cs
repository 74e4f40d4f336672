/*
 * Handles the server's raid-victory response. Init reads the reward for this win and the running
 * totals from the statistic field. Perfom grants the current reward and shows a localized
 * "raidwin" notification. It then marks the RaidManager as won and finished, clears its final
 * rewards and fires its end event.
 */
using Assets.Scripts.Game.Data;
using Assets.Scripts.Localization;

namespace Assets.Scripts.Game.Friends {
    public class RaidWin : BaseResponse {
        /// <summary>
        /// Both collections start empty, so the getters never return null before Init runs.
        /// </summary>
        private RewardCollection _currentReward = new RewardCollection();
        private RewardCollection _totalReward = new RewardCollection();

        public RaidWin() {
        }

        public RewardCollection CurrentReward {
            get
            {
                return this._currentReward;
            }
        }

        public RewardCollection TotalReward {
            get {
                return this._totalReward;
            }
        }

        public override Interfaces.IResponse Init(JSONObject json) {
            json.GetField(ref this._type, TYPE_KEY_TYPE, s => {
                this._type = null;
            });
            this._currentReward = new RewardCollection(json[TYPE_KEY_REWARDS]);
            this._totalReward = new RewardCollection(json[TYPE_KEY_STATISTIC]);
            this.InProgress = false;
            return this;
        }
        public override Interfaces.IResponse CreateInstance() {
            return new RaidWin();
        }

        public override void Perfom() {
            // The reward is applied before the state becomes Finished, so it is already granted
            // when RaidEndEvent fires.
            _currentReward.AddRewards("raid_win");
            Engine.SimpleSingleton<InstantNotificationMessageCenter>
                .Instance.AddNotification(LocalizationHelper.GetString("raidwin", Engine.CaseTranslator.Case.MakeFirstLetterUpper), InstantNotificationMessageCenter.InstantNotificationType.Default, 0f);
            Engine.SimpleSingleton<Assets.Scripts.Raid.RaidManager>.Instance.RaidWin = true;
            // FinalRewards is reset to an empty collection, not to either collection parsed here.
            Engine.SimpleSingleton<Assets.Scripts.Raid.RaidManager>.Instance.FinalRewards = new RewardCollection();
            Engine.SimpleSingleton<Assets.Scripts.Raid.RaidManager>.Instance.CurrentState = Assets.Scripts.Raid.RaidState.Finished;
            Engine.SimpleSingleton<Assets.Scripts.Raid.RaidManager>.Instance.RaidEndEvent();
        }
    }
}
