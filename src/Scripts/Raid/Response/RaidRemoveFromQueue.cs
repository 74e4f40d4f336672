/*
 * Closes the game connection when a GameManager exists, reloads RaidScene and clears
 * LookingForGameInProgress, whatever the parsed result code. RaidRestart runs the same steps but
 * sets the flag to true.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Raid.Response
{
  public class RaidRemoveFromQueue : BaseResponse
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
      return new RaidRemoveFromQueue();
    }

    public override void Perfom()
    {
      if (GameManager.HasInstance())
      {
        GameManager.Instance.CloseConnection();
      }
      SceneLoader.Instance.GoToNextScene("RaidScene");
      SimpleSingleton<RaidManager>.Instance.LookingForGameInProgress = false;
    }
  }
}
