/*
 * Parses a list of raid prizes and applies each one. Init builds every entry through the factory
 * registered in GlobalManager.Requests under that entry's type field. Perfom then calls Perfom on
 * the prizes in list order.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends
{
  public class RaidPrizes : BaseResponse
  {
    private int _rc;
    private List<RaidPrize> _prizes = new List<RaidPrize>();

    public List<RaidPrize> Prizes
    {
      get { return _prizes; }
      set { _prizes = value; }
    }

    public override IResponse Init(JSONObject json)
    {
      ResponseJson = json;
      json.GetField(ref _rc, "rc", s => _rc = -1);
      json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

      // The list is cleared first, so a repeated Init replaces the prizes instead of appending to
      // them.
      Prizes.Clear();

      JSONObject arr = json[TYPE_KEY_OBJECTS];
      for (int i = 0; i < arr.Count; i++)
      {
        Prizes.Add(SimpleSingleton<GlobalManager>.Instance.Requests[arr[i][TYPE_KEY_TYPE].str].Create(arr[i], false) as RaidPrize);
      }
      InProgress = false;
      return this;
    }

    public override IResponse CreateInstance()
    {
      return new RaidPrizes();
    }

    public override void Perfom()
    {
      foreach (RaidPrize prize in _prizes)
      {
        prize.Perfom();
      }
    }
  }
}
