/*
 * Static entry point for in-app purchases. Every public call first runs Init, which creates an
 * AndroidInappsHandler on first use and subscribes to main-socket disconnects. Calls are then
 * forwarded to that single handler, so callers never hold one.
 */
using System;
using System.Collections.Generic;
using Assets.Dependencies;
using Assets.Scripts.Engine;
using Assets.Scripts.Events;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Friends;

namespace Assets.Scripts.Platforms.Inapps
{
    public class InappsController
    {
        public const string RAID_KEYS_CATEGORY = "raid_keys";
        /// <summary>
        /// Created once by Init and never replaced; it always holds an AndroidInappsHandler.
        /// </summary>
        private static IInappsHandler _handler;
        /// <summary>
        /// Makes Restore reach the handler only once per process.
        /// </summary>
        private static bool _needRestore = true;

        public static void Init()
        {
            // Guards the event subscription too, so OnDisconnect is subscribed once.
            if (_handler != null)
                return;
            GlobalRoot.Instance.EventsManager.Subscribe(EventTypes.MainSocketDisconnect, OnDisconnect);
            _handler = new AndroidInappsHandler();
            _handler.Init();
        }

        private static void OnDisconnect(CustomObject unused)
        {
            Init();
            _handler.OnDisconnect();
        }

        public static void Restore()
        {
            Init();
            if (_needRestore)
            {
                _handler.Restore();
                _needRestore = false;
            }
        }

        public static void Buy(string id, string currency, int count)
        {
            Init();
            _handler.Buy(id, StringToCurrency(currency), count);
        }

        /// <summary>
        /// "USD" maps to USD and "crd" to Credits. Any other value, including null, maps to
        /// Unknown, which the Android handler treats as a real-money purchase.
        /// </summary>
        private static PurchaseItemCurrency StringToCurrency(string currency)
        {
            switch (currency)
            {
                case "USD":
                    return PurchaseItemCurrency.USD;
                case "crd":
                    return PurchaseItemCurrency.Credits;
            }
            return PurchaseItemCurrency.Unknown;
        }

        public static JSONObject GetFinalizeTransactionRequest(TransactionData data)
        {
            Init();
            return _handler.GetFinalizeTransactionRequest(data);
        }

        public static void GetRealPrices(string[] ids, Action<List<InappShortInfo>> onFinish)
        {
            Init();
            _handler.GetRealPrices(ids, onFinish);
        }

        public static void CancelAllTransactions()
        {
            Init();
            _handler.CancelAllTransactions();
        }

        public static string AdditionalFormattingForPrices(string price)
        {
            Init();
            return _handler.AdditionalFormattingForPrices(price);
        }
    }
}
