/*
 * Reads the rewards and totals sent when a raid ends this way, and closes the raid on RaidManager.
 * Init builds one collection from the rewards field and one from the statistic field. Perfom
 * grants the current one under the source "raid_loss".
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends
{
  public class RaidLoss : BaseResponse
  {
    private RewardCollection _currentReward = new RewardCollection();
    private RewardCollection _totalReward = new RewardCollection();

    public RewardCollection CurrentReward
    {
      get { return _currentReward; }
    }

    public RewardCollection TotalReward
    {
      get { return _totalReward; }
    }

    public override IResponse Init(JSONObject json)
    {
      json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
      _currentReward = new RewardCollection(json[TYPE_KEY_REWARDS]);
      _totalReward = new RewardCollection(json[TYPE_KEY_STATISTIC]);
      InProgress = false;
      return this;
    }

    public override IResponse CreateInstance()
    {
      return new RaidLoss();
    }

    public override void Perfom()
    {
      _currentReward.AddRewards("raid_loss");

      // FinalRewards is reset to an empty collection rather than to the parsed totals, which stay
      // readable through TotalReward.
      SimpleSingleton<RaidManager>.Instance.FinalRewards = new RewardCollection();

      // The state is set to Finished before RaidEndEvent fires, so anything reacting to the event
      // already sees the finished state.
      SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.Finished;
      SimpleSingleton<RaidManager>.Instance.RaidEndEvent();
    }
  }
}
