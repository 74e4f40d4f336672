/*
 * Carries only the message type. Perfom asks the connection handler to request the friends list
 * again, the same refresh that the friend request replies end with.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Utils;

namespace Assets.Scripts.Game.Friends
{
    public class FriendRequestAccepted : BaseResponse
    {
        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
        }

        public override IResponse Init(JSONObject json)
        {
            // A missing type field leaves the type null.
            json.GetField(ref _type, TYPE_KEY_TYPE, s => { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new FriendRequestAccepted();
        }

        public override void Perfom()
        {
            UnitySingleton<MainMenuManager>.Instance.ConnectionHandler.RequestFriends();
        }
    }

}
