/*
 * Tracks start-pack purchases made through a platform DLC handler and keeps them in
 * CustomPlayerPrefs, so rewards can be shown again after a restart. Each order sits in an
 * in-progress list, with its server JSON and whether its rewards were granted, until Bought moves
 * it to a completed id list. StartBought adds an order and shows its rewards,
 * UpdateProductInProgressState records the grant, and CheckBought replays rewards for entries not
 * already being shown. Each method that changes the lists ends with Save, and LateAwake loads the
 * saved lists before any of this runs.
 */
namespace Assets.Scripts.Platforms.DLC
{
    using Assets.Scripts.ClientServerInteraction;
    using Assets.Scripts.Engine;
    using Assets.Scripts.Game;
    using Assets.Scripts.Game.Data;
    using Assets.Scripts.Serialization;
    using System.Collections.Generic;

    public class DLCController : UnitySingleton<DLCController>
    {
        private const string BoughtDlcItemsKeys = "dlc_items";
        private const string InProgressDlcItemsKeys = "dlc_items_in_progress";
        private const string InProgressDlcItemsJSONKey = "json";
        private const string InProgressDlcItemsIdKey = "id";
        private const string InProgressDlcItemsRewardsKey = "got";

        private IDLCHandler _handler;

        public DLCController()
        {
            _completedOrders = new List<string>();
            _ordersInProgress = new List<InProgressItem>();
        }

        protected override void LateAwake()
        {
            base.LateAwake();
            // The handler is always the mobile one here, and Buy forwards to it, so Buy must not
            // be called before LateAwake has run.
            _handler = new MobileDLCHandler();
            _handler.Init();

            Load();
        }

        public void Buy(StartPackProduct product)
        {
            _handler.Buy(product);
        }

        public void StartBought(string id, JSONObject json)
        {
            var storeData = (StoreContent)SimpleSingleton<GlobalManager>.Instance.Requests["out.getstore"];
            storeData.StartPackItemBought(id);

            // A repeat call for the same id only flags the entry as showing and returns, without
            // showing rewards again or saving.
            foreach (var inProgressItem in _ordersInProgress)
            {
                if (inProgressItem.Id == id)
                {
                    inProgressItem.InProcessOfShowing = true;
                    return; //already started
                }
            }

            // New entries start with rewards not got and already showing, so CheckBought skips
            // them while the reward view is up.
            var item = new InProgressItem(id, json, false, true);
            _ordersInProgress.Add(item);

            var response = new UnlockDLCResponse();
            response.Init(item.Json);
            // Passes !RewardsGot, which is true for a new entry; ShowGraphicsRewards gets false
            // only when the grant was already recorded.
            response.ShowGraphicsRewards(!item.RewardsGot);

            Save();
        }

        /// <summary>
        /// Sets the flag on every entry with this id; an unknown id changes nothing but still
        /// saves.
        /// </summary>
        public void UpdateProductInProgressState(string id, bool got)
        {
            foreach (var inprogressItem in _ordersInProgress)
            {
                if (inprogressItem.Id == id)
                {
                    inprogressItem.RewardsGot = got;
                }
            }

            Save();
        }

        public void Bought(string id)
        {
            // Duplicate ids are ignored, so the completed list holds each id once.
            if (!_completedOrders.Contains(id))
            {
                _completedOrders.Add(id);
            }

            // Only the first matching in-progress entry is removed, and the break ends the loop
            // right after Remove changes the list.
            foreach (var inProgressItem in _ordersInProgress)
            {
                if (inProgressItem.Id == id)
                {
                    _ordersInProgress.Remove(inProgressItem);
                    break;
                }
            }

            Save();
        }

        public void CheckBought()
        {
            // Without a connection to the main socket nothing is replayed, and the entries stay
            // unflagged for a later call.
            if (!SimpleSingleton<ConnectorStorage>.Instance.HasConnector(ClientServerConst.MAIN_SOCKET_URL))
            {
                return;
            }

            foreach (var inProgressItem in _ordersInProgress)
            {
                if (inProgressItem.InProcessOfShowing)
                {
                    continue;
                }

                var response = new UnlockDLCResponse();
                response.Init(inProgressItem.Json);
                response.ShowGraphicsRewards(!inProgressItem.RewardsGot);

                inProgressItem.InProcessOfShowing = true;
            }
        }

        /// <summary>
        /// Each focus change, gained or lost, triggers a check; the parameter is not read.
        /// </summary>
        private void OnApplicationFocus(bool pause)
        {
            CheckBought();
        }

        private void Save()
        {
            // Both lists are written as JSON arrays. InProcessOfShowing is not stored, so after
            // Load every entry counts as not showing and CheckBought shows it again.
            JSONObject completedOrders = new JSONObject(new JSONObject[0]);
            foreach (var id in _completedOrders)
            {
                completedOrders.Add(id);
            }

            CustomPlayerPrefs.SetString(BoughtDlcItemsKeys, completedOrders.ToString());

            JSONObject inProgressData = new JSONObject(new JSONObject[0]);
            foreach (var inProgressItem in _ordersInProgress)
            {
                JSONObject inProgressJSON = new JSONObject();
                inProgressJSON.AddField(InProgressDlcItemsIdKey, inProgressItem.Id);
                inProgressJSON.AddField(InProgressDlcItemsJSONKey, inProgressItem.Json);
                inProgressJSON.AddField(InProgressDlcItemsRewardsKey, inProgressItem.RewardsGot);

                inProgressData.Add(inProgressJSON);
            }

            CustomPlayerPrefs.SetString(InProgressDlcItemsKeys, inProgressData.ToString());
            CustomPlayerPrefs.Save();
        }

        private void Load()
        {
            // An empty or non-array saved string leaves the list empty.
            _completedOrders.Clear();

            var completedOrdersDataString = CustomPlayerPrefs.GetString(BoughtDlcItemsKeys, string.Empty);
            var completedOrdersData = new JSONObject(completedOrdersDataString);
            if (completedOrdersData.IsArray)
            {
                for (var i = 0; i < completedOrdersData.Count; i++)
                {
                    _completedOrders.Add(completedOrdersData[i].str);
                }
            }

            _ordersInProgress.Clear();

            var inProgressDataString = CustomPlayerPrefs.GetString(InProgressDlcItemsKeys, string.Empty);
            var inProgressData = new JSONObject(inProgressDataString);
            if (inProgressData.IsArray)
            {
                for (var i = 0; i < inProgressData.Count; i++)
                {
                    var orderJSON = inProgressData[i];
                    var id = orderJSON.GetField(InProgressDlcItemsIdKey).str;
                    var inProgressJSON = orderJSON.GetField(InProgressDlcItemsJSONKey);
                    // Each stored entry must have id, json and got fields. The reward flag is read
                    // back, while the showing flag starts false.
                    var rewardsGot = (bool)orderJSON.GetField(InProgressDlcItemsRewardsKey);
                    _ordersInProgress.Add(new InProgressItem(id, inProgressJSON, rewardsGot));
                }
            }
        }

        /// <summary>
        /// One unfinished order. Id and Json are fixed at creation, while the two flags change as
        /// rewards are shown and granted.
        /// </summary>
        protected class InProgressItem
        {
            public InProgressItem(string id, JSONObject json, bool rewardsGot = false, bool inProcessOfShowing = false)
            {
                Id = id;
                Json = json;
                RewardsGot = rewardsGot;
                InProcessOfShowing = inProcessOfShowing;
            }

            public string Id { get; private set; }

            public JSONObject Json { get; private set; }

            public bool RewardsGot { get; set; }

            public bool InProcessOfShowing { get; set; }
        }

        private List<string> _completedOrders;

        private List<InProgressItem> _ordersInProgress;
    }
}
