/*
 * Reads the server's reply to an e-mail grant and, on success, writes the address into the cached
 * user state and announces the change.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Reply to "in.grantemail": on rc 0 the granted address becomes the user's e-mail.
    /// </summary>
    public class GrantEmailResponse : BaseResponse
    {
        private const string ADDRESS_KEY = "address";

        private int _rc;
        private string _address;

        public GrantEmailResponse()
        {
        }

        public int Rc
        {
            get { return _rc; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // A missing rc becomes -1, so Perfom treats the reply as a failure.
            json.GetField(ref _rc, "rc", s => _rc = -1);
            json.GetField(ref _address, ADDRESS_KEY, s => _address = null);
            InProgress = false;
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new GrantEmailResponse();
        }

        public override void Perfom()
        {
            // A non-zero rc and an empty or missing address both leave the user state untouched
            // and send no event.
            if (_rc != 0 || string.IsNullOrEmpty(_address))
            {
                return;
            }

            var userState = SimpleSingleton<GlobalManager>.Instance.GetRequest<UserState>();
            userState.Email = _address;
            // Listeners receive the same user state object that was just changed.
            EventsManager.Notify(EventTypes.UserstateUpdated, new CustomObject(userState), this);
        }
    }
}
