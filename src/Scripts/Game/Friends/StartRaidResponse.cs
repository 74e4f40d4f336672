/*
 * Handles the server's reply to starting a raid. Init reads the result code, a purchase signature
 * and the new balance. Perfom turns the code into a RaidManager state and a scene change, reports
 * a soft-currency purchase when the start succeeded with a signature, and applies the balance.
 * CreateResponseWithData builds one without any JSON; its balance stays null, so Perfom skips the
 * money update for it.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.AssetManagement;
using Assets.Scripts.Engine;
using Assets.Scripts.Engine.Scenes;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Raid;

namespace Assets.Scripts.Game.Friends {
    public class StartRaidResponse : BaseResponse {
        private int _rc;
        private JSONObject _money;
        private string _signature;

        public StartRaidResponse() {
        }

        /// <summary>
        /// Set only in the failure branch, when the loaded scene is not RaidScene but the
        /// SceneLoader's SceneName already is.
        /// </summary>
        public bool IsError { get; set; }

        public override Interfaces.IResponse Init(JSONObject json) {
            json.GetField(ref this._rc, "rc", s => {
                this._rc = -1;
            });
            json.GetField(ref this._type, TYPE_KEY_TYPE, s => {
                this._type = null;
            });
            json.GetField(ref this._signature, "signature", s => {
                this._signature = null;
            });
            this._money = json[TYPE_KEY_BALANCE];
            this.InProgress = false;
            return this;
        }
        public override Interfaces.IResponse CreateInstance() {
            return new StartRaidResponse();
        }

        public static Interfaces.IResponse CreateResponseWithData(int rc, string signature = "") {
            StartRaidResponse starRaidResponse = new StartRaidResponse();
            starRaidResponse._rc = rc;
            starRaidResponse._signature = signature;
            
            return starRaidResponse;
        }

        public override void Perfom() {
            // Code 0 starts deck selection and moves from HomeScene to RaidScene. Code 1 starts
            // deck selection without changing scene, and code 2 changes nothing. Any other code,
            // including the -1 used when rc is missing, resets the raid to NotStarted and leaves
            // RaidScene.
            switch (this._rc) {
                case 0:
                    SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.SelectingDeck;
                    if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "HomeScene") {
                        Engine.UnitySingleton<SceneLoader>.Instance.GoToNextScene("RaidScene");
                    }
                    break;
                case 1:
                    SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.SelectingDeck;
                    break;
                case 2:
                    break;
                default:
                    SimpleSingleton<RaidManager>.Instance.CurrentState = RaidState.NotStarted;
                    if (SimpleSingleton<ResourceManager>.Instance.GetLoadedSceneName() == "RaidScene") {
                        Engine.UnitySingleton<SceneLoader>.Instance.GoToNextScene("HomeScene");
                    }
                    else if (Engine.UnitySingleton<SceneLoader>.Instance.SceneName == "RaidScene") {
                        IsError = true;
                    }

                    break;
            }
            UserState userState = (UserState)Engine.SimpleSingleton<GlobalManager>.Instance.Requests["userstate"];
            // Purchase statistics are recorded only for a successful start that carries a
            // signature.
            if (this._signature != null && this._rc == 0) {
                StoreContent storeContent = (StoreContent)Engine.SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
                ShopTabProduct shopTabProduct = storeContent.GetItem(this._signature);
                // The signature may match no store item, and in that case no statistic is sent.
                if (shopTabProduct != null) {
                    SimpleSingleton<SessionStatistics>.Instance.IncreaseSoftCurrencyCount(shopTabProduct.Price);
                    ConcreteAnalyticsEvents.SHAppSoftPurchaseClient(shopTabProduct.Currency, shopTabProduct.Price, userState.GetMoneyBudget("credits"), shopTabProduct.Name, shopTabProduct.ItemsType, shopTabProduct.ItemCode);
                }
            }
            // The balance is null when the reply has no balance field, and then the money is left
            // untouched.
            if (this._money != null) {
                userState.UpdateMoney(this._money);
            }
        }
    }
}
