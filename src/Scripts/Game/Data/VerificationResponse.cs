/*
 * Handles a plain acknowledgement reply. Init reads the result code and the request type, and
 * Perfom routes on that type to the game, raid or connection helper waiting for it.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Helpers;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Data
{
    public class VerificationResponse : BaseResponse
    {
        /// <summary>
        /// Result code, 0 when absent; Perfom does not read it.
        /// </summary>
        private int _rc;


        public VerificationResponse(int rc)
        {
            _rc = rc;
        }

        public VerificationResponse()
        {
        }

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _rc, "rc", s => _rc = 0);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new VerificationResponse();
        }

        /// <summary>
        /// A null type returns early, and a type not listed in the switch does nothing.
        /// </summary>
        public override void Perfom()
        {
            var type = Type;
            if (type == null)
            {
                return;
            }
            switch (type)
            {
                case "startroom":
                    {
                        NoSingleton<GameManager>.Instance.StartGameMatch();
                        break;
                    }

                case "out.changemycardsandstart":
                    {
                        NoSingleton<GameManager>.Instance.OnStartCardsChanged();
                        break;
                    }
                case "out.stopsearchinggame":
                    {
                        // An acknowledged stop of the search clears the raid manager's in-progress
                        // flag.
                        SimpleSingleton<RaidManager>.Instance.LookingForGameInProgress = false;
                        break;
                    }
                case "out.nextstep":
                    {
                        NoSingleton<GameManager>.Instance.OnNextStep(-1);
                        break;
                    }
                case "out.select":
                    {
                        NoSingleton<GameManager>.Instance.HideStartHand();
                        break;
                    }
                case "out.ping":
                    {
                        // A reply to out.ping counts as a successful ping for the connection
                        // check.
                        UnitySingleton<HelperCheckInternetConnection>.Instance.SetPingIsSuccess();
                        break;
                    }
            }
        }
    }
}
