/*
 * Closes any open game connection, reloads RaidScene and sets LookingForGameInProgress to true.
 * The parsed rc is not consulted.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Raid.Response
{
  public class RaidRestart : BaseResponse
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
      return new RaidRestart();
    }

    public override void Perfom()
    {
      // HasInstance guards the call, so nothing is closed when no GameManager exists.
      if (GameManager.HasInstance())
      {
        GameManager.Instance.CloseConnection();
      }
      SceneLoader.Instance.GoToNextScene("RaidScene");
      SimpleSingleton<RaidManager>.Instance.LookingForGameInProgress = true;
    }
  }
}
