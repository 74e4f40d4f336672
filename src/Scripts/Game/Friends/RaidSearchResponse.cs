/*
 * Applies the result of a search request to RaidManager. Codes 1, 2 and 3 each clear
 * LookingForGameInProgress, and respectively reset the state to NotStarted, drop the map, or
 * return to deck selection. Code 0 and an absent rc leave the search flag as it was.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends
{
  public class RaidSearchResponse : BaseResponse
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
      return new RaidSearchResponse();
    }

    public override void Perfom()
    {
      switch (_rc)
      {
        case 0:
          break;
        case 1:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.NotStarted;
          SimpleSingleton<RaidManager>.Instance.LookingForGameInProgress = false;
          break;
        case 2:
          SimpleSingleton<RaidManager>.Instance.Map = null;
          SimpleSingleton<RaidManager>.Instance.LookingForGameInProgress = false;
          break;
        case 3:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.SelectingDeck;
          SimpleSingleton<RaidManager>.Instance.LookingForGameInProgress = false;
          break;
      }
    }
  }
}
