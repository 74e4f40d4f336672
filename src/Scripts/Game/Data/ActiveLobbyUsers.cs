/*
 * Parses the lobby presence message into four counters and a list of user states, each user built
 * by the "userstate" entry of the global request table. Every Init rebuilds both lists from
 * scratch, so one instance can take repeated updates. SteamUsers is a subset of Users that holds
 * the same objects, not separate ones. Perfom does nothing, so the data is read from the
 * properties after Init.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Who is online: the counters (online, total, searching a raid, searching a ranked game) and
    /// the listed users in the userstate shape. Steam friends are the listed users flagged as such.
    /// </summary>
    public class ActiveLobbyUsers : BaseResponse
    {
        private int _online;
        private int _total;
        private int _raid;
        private int _ranking;
        private readonly List<UserState> _users = new List<UserState>();
        private readonly List<UserState> _steamUsers = new List<UserState>();

        public ActiveLobbyUsers()
        {
        }

        public int Online
        {
            get { return _online; }
        }

        public int Total
        {
            get { return _total; }
        }

        public int Raid
        {
            get { return _raid; }
        }

        public int Ranking
        {
            get { return _ranking; }
        }

        public List<UserState> Users
        {
            get { return _users; }
        }

        public List<UserState> SteamUsers
        {
            get { return _steamUsers; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A missing counter falls back to zero rather than keeping the count from the previous
            // message.
            json.GetField(ref _online, TYPE_KEY_ONLINE, s => _online = 0);
            json.GetField(ref _total, TYPE_KEY_TOTAL, s => _total = 0);
            json.GetField(ref _raid, TYPE_KEY_LOOKING_RAID, s => _raid = 0);
            json.GetField(ref _ranking, TYPE_KEY_LOOKING_RANKING, s => _ranking = 0);

            // Both lists are cleared before parsing, so a message without a users array leaves
            // them empty.
            _users.Clear();
            _steamUsers.Clear();
            JSONObject users = json[TYPE_KEY_USERS];
            if (users != null)
            {
                for (int i = 0; i < users.Count; i++)
                {
                    // Each array element is built by the request table's userstate entry, so its
                    // shape must match that message.
                    var user = (UserState)SimpleSingleton<GlobalManager>.Instance.Requests["userstate"].Create(users[i], false);
                    _users.Add(user);
                    if (user.IsSteamFriend)
                    {
                        _steamUsers.Add(user);
                    }
                }
            }
            // Cleared only after both lists are filled.
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ActiveLobbyUsers();
        }

        public override void Perfom()
        {
        }
    }
}
