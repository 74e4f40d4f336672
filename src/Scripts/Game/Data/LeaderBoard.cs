/*
 * Holds a leaderboard as a list of UserState entries parsed from the users array. Perfom
 * broadcasts TopListUpdated through the global events manager, passing this object wrapped in a
 * CustomObject.
 */
using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using System.Collections.Generic;

namespace Assets.Scripts.Game.Data
{
    public class LeaderBoard : BaseResponse
    {
        #region Fields
        #region Queries
        #region UserStateList
        /// <summary>
        /// Replaced as a whole by each Init and exposed directly through UserStateList, so callers
        /// see the live list.
        /// </summary>
        List<UserState> _leaderBoardList = new List<UserState>();
        public List<UserState> UserStateList
        {
            get { return _leaderBoardList; } 
        }
        #endregion
        #endregion
        #endregion

        #region Methods
        #region LeaderBoard()
        public LeaderBoard()
        {
        }
        #endregion
        #endregion

        #region Methods implementation
        public override Interfaces.IResponse Init(JSONObject json)
        {
            // Clearing first makes each Init replace the leaderboard rather than extend it.
            _leaderBoardList.Clear();
            for (int i = 0; i < json[TYPE_KEY_USERS].Count; ++i)
            {
                // Each entry is built by the "userstate" factory, keeping the order of the users
                // array.
                _leaderBoardList.Add((UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(json[TYPE_KEY_USERS][i], false));
            }
            json.GetField(ref _type, TYPE_KEY_TYPE, s =>
            {
                _type = null;
            });                
            return this;
        }
        
        public override Interfaces.IResponse CreateInstance()
        {
            return new LeaderBoard();
        }
        
        /// <summary>
        /// Listeners receive this object itself, so they read UserStateList after Init has filled
        /// it.
        /// </summary>
        public override void Perfom()
        {
            GlobalRoot.Instance.EventsManager.Notify(EventTypes.TopListUpdated, new CustomObject(this), null);
        }
        #endregion
    }
}
