/*
 * Parses a server reply that offers raid cards and applies it to the shared RaidManager singleton.
 * Init reads the result code, the start flag and a list of object uids, resolving each uid through
 * RaidChoiceUtils. Perfom then sets the raid state according to the code.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends
{
  public class RaidChoiceResponse : BaseResponse
  {
    private int _rc;
    private bool _canStart;
    private readonly List<IResponse> _objects = new List<IResponse>();

    public override IResponse Init(JSONObject json)
    {
      // If rc is absent, the fallback stores -1, which matches no case in Perfom, so the reply
      // changes nothing.
      json.GetField(ref _rc, "rc", s => _rc = -1);
      json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
      json.GetField(ref _canStart, TYPE_KEY_START_KEY, s => _canStart = false);
      JSONObject arr = json[TYPE_KEY_OBJECTS];
      // An empty objects array leaves an empty list, not null, and case 0 passes that empty list
      // on to Cards.
      for (int i = 0; i < arr.Count; i++)
      {
        _objects.Add(RaidChoiceUtils.GetObjectByUid(arr[i].str));
      }
      InProgress = false;
      return this;
    }

    public override IResponse CreateInstance()
    {
      return new RaidChoiceResponse();
    }

    public override void Perfom()
    {
      switch (_rc)
      {
        case 0:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.SelectingDeck;
          SimpleSingleton<RaidManager>.Instance.Cards = _objects;
          SimpleSingleton<RaidManager>.Instance.IsDeckCreationCanBeFinished = _canStart;
          break;
        case 1:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.NotStarted;
          break;
        case 2:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.Playing;
          break;
      }
    }
  }
}
