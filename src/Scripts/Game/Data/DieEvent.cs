/*
 * Handles a death event that carries nothing besides its type. Perfom ends a running replay and
 * leaves the game scene unless a result message has already arrived.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class DieEvent : BaseResponse
    {
        public DieEvent()
        { }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);         
            
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new DieEvent();
        }

        /// <summary>
        /// The two checks run independently, so with a replay controller and no result message both
        /// EndGame and LeaveGameScene are called.
        /// </summary>
        public override void Perfom()
        {
            if (ReplayController.HasInstance())
            {
                ReplayController.Instance.EndGame();
            }
            if (GameManager.HasInstance() && !GameManager.Instance.ResultMessageReceived)
            {
                GameManager.Instance.LeaveGameScene();
            }
        }
    }
}
