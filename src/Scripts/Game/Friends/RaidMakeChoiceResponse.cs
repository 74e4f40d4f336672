/*
 * Applies the server's reply to a card choice made during raid deck selection. Init parses the
 * result code, the start flag and the uid list of offered objects, resolving each uid through
 * RaidChoiceUtils. Perfom maps the code onto RaidManager's state, cards, deck and finish flag.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends
{
  public class RaidMakeChoiceResponse : BaseResponse
  {
    private int _rc;
    private bool _canStart;
    private List<IResponse> _objects = new List<IResponse>();

    public override IResponse Init(JSONObject json)
    {
      json.GetField(ref _rc, "rc", s => _rc = -1);
      json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);
      json.GetField(ref _canStart, TYPE_KEY_START_KEY, s => _canStart = false);

      JSONObject arr = json[TYPE_KEY_OBJECTS];
      for (int i = 0; i < arr.Count; i++)
      {
        _objects.Add(RaidChoiceUtils.GetObjectByUid(arr[i].str));
      }
      InProgress = false;
      // An empty list is turned into null, so in that case case 0 clears Cards just as case 2
      // does.
      if (_objects.Count == 0)
        _objects = null;
      return this;
    }
    
    public override IResponse CreateInstance()
    {
      return new RaidMakeChoiceResponse();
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
        // Code 2 keeps deck selection open but sets Cards to null, while still passing on the
        // start flag.
        case 2:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.SelectingDeck;
          SimpleSingleton<RaidManager>.Instance.Cards = null;
          SimpleSingleton<RaidManager>.Instance.IsDeckCreationCanBeFinished = _canStart;
          break;
        case 3:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.Playing;
          break;
        // Code 4 returns to deck selection and clears the Deck rather than the Cards.
        case 4:
          SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.SelectingDeck;
          SimpleSingleton<RaidManager>.Instance.Deck = null;
          break;
      }
    }
  }
}
