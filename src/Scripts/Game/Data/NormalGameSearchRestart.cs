using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// The match could not start and the server put the player back in the queue: any game
    /// connection is closed, mode selection is shown again and the search goes on.
    /// </summary>
    public class NormalGameSearchRestart : BaseResponse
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
            return new NormalGameSearchRestart();
        }

        public override void Perfom()
        {
            if (NoSingleton<GameManager>.HasInstance())
            {
                NoSingleton<GameManager>.Instance.CloseConnection();
            }
            if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "GameScene")
            {
                UnitySingleton<SceneLoader>.Instance.GoToNextScene("ModeSelectionScene");
            }
            UnitySingleton<MainMenuManager>.Instance.SetLookingForGameStatus(true, false);
        }
    }
}
