/*
 * When the result code is 0, clears the offered cards on RaidManager and switches the raid to
 * Playing. Any other code, including -1 for a missing rc, leaves the manager untouched.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends
{
  public class RaidFinalizeChoiceResponse : BaseResponse
  {
    private int _rc;

    public override IResponse Init(JSONObject json)
    {
      json.GetField(ref _rc, "rc", s => _rc = -1);
      json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
      InProgress = false;
      return this;
    }

    public override IResponse CreateInstance()
    {
      return new RaidFinalizeChoiceResponse();
    }

    public override void Perfom()
    {
      if (_rc == 0)
      {
        SimpleSingleton<RaidManager>.Instance.Cards = null;
        SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.Playing;
      }
    }
  }
}
