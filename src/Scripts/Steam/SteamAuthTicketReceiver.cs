/*
 * Gets a Steam auth session ticket as a hex string and hands it to callers. When no request is
 * pending and a ticket is cached, RequestAuthTicket answers at once. Otherwise it queues the
 * callback and, if no request is running, asks Steam for a ticket and caches its hex form. Steam's
 * response clears that cache on failure, ends the pending state and calls every queued callback
 * with the ticket or null.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Steamworks;
using UnityEngine;

namespace Assets.Scripts.Steam {
    public class SteamAuthTicketReceiver : SimpleSingleton<SteamAuthTicketReceiver> {
        List<StringReceiver> _callbacks = new List<StringReceiver>();
        Callback<GetAuthSessionTicketResponse_t> _getAuthSessionTicketResponse;

        string _currentTicket;
        bool _validatingInProgress;

        public delegate void StringReceiver(string receivedInfo);

        public SteamAuthTicketReceiver()
        {
            _getAuthSessionTicketResponse = Callback<GetAuthSessionTicketResponse_t>.Create(OnGetAuthSessionTicketResponse);
        }

        public void RequestAuthTicket(StringReceiver callback)
        {
            SteamManager steamManager = SteamManager.Instance;

            if (_validatingInProgress == false && _currentTicket != null)
            {
                 callback(_currentTicket);
                return;
            }

            _callbacks.Add(callback);

            if (_validatingInProgress)
            {
                return;
            }

            _validatingInProgress = true;

            byte[] tempTicket = new byte[1024];
            uint realLength = 0;
            // Steam fills up to 1024 bytes and reports the used length in realLength; after
            // trimming, bytes 0x0A 0xFF become "0AFF".
            SteamUser.GetAuthSessionTicket(tempTicket, 1024, out realLength);

            string fullTicket = BitConverter.ToString(ByteArrayConverter.Trim(tempTicket, realLength)).Replace("-", string.Empty);

            _currentTicket = fullTicket;
        }

        void OnGetAuthSessionTicketResponse(GetAuthSessionTicketResponse_t pCallback)
        {
            if (pCallback.m_eResult != EResult.k_EResultOK)
            {
                _currentTicket = null;
            }

            _validatingInProgress = false;

            foreach (StringReceiver callback in _callbacks)
            {
                callback(_currentTicket);
            }
            _callbacks.Clear();
        }
    }
}
