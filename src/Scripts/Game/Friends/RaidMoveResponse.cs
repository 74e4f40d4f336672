/*
 * Applies the result of a move on the raid map. Code 0 changes nothing, code 1 resets the raid to
 * NotStarted, and codes 2 and 3 both drop the current map from RaidManager. A missing rc becomes
 * -1 and also changes nothing.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;
using UnityEngine;

namespace Assets.Scripts.Game.Friends
{
  public class RaidMoveResponse : BaseResponse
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
      return new RaidMoveResponse();
    }

    public override void Perfom()
    {
      switch (_rc)
      {
        case 0:
          break;
        case 1:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.NotStarted;
          break;
        case 2:
          SimpleSingleton<RaidManager>.Instance.Map = null;
          break;
        case 3:
          SimpleSingleton<RaidManager>.Instance.Map = null;
          break;
      }
    }
  }
}
