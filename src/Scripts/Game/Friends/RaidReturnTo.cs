/*
 * Sets the current position on the existing raid map to the system named in the reply. It does
 * nothing when there is no map or no system id.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends
{
  public class RaidReturnTo : BaseResponse
  {
    private string _current;

    public override IResponse Init(JSONObject json)
    {
      json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
      json.GetField(ref _current, TYPE_KEY_SYSTEM, s => _current = null);
      InProgress = false;
      return this;
    }

    public override IResponse CreateInstance()
    {
      return new RaidReturnTo();
    }

    public override void Perfom()
    {
      if (SimpleSingleton<RaidManager>.Instance.Map != null && _current != null)
      {
        SimpleSingleton<RaidManager>.Instance.Map.Current = _current;
        // Assigning the same map again passes it back through the Map member, so any logic there
        // runs with the new Current.
        SimpleSingleton<RaidManager>.Instance.Map = SimpleSingleton<RaidManager>.Instance.Map;
      }
    }
  }
}
