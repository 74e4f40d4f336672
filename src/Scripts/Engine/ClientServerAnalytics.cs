/*
 * Keeps a persisted list of diagnostic packs, each one a folder on disk, and drives their life
 * cycle. At startup it loads the list from CustomPlayerPrefs, adds a fresh current pack, drops
 * packs that may be cleaned and saves the list back. Each frame it sends older error packs while
 * the main menu exists and renews the current pack's lock file. CrashSent records a server reply
 * and persists just that pack.
 */
using System.Collections.Generic;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Serialization;
using UnityEngine;

namespace Assets.Scripts.Engine
{
    public class ClientServerAnalytics : UnitySingleton<ClientServerAnalytics>
    {
        public const string CLIENT_SERVER_ANALYTICS_KEY = "analytics";

        List<ClientServerPack> _packs = new List<ClientServerPack>();
        ClientServerPack _currentPack;
        public ClientServerPack CurrentPack
        {
            get
            {
                return _currentPack;
            }
            set
            {
                _currentPack = value;
            }
        }

        /// <summary>
        /// Seconds since the current pack's lock file was last renewed.
        /// </summary>
        float _timeSincePackPing; 


        protected override void LateAwake()
        {
            base.LateAwake();

            Load();
            // The current pack is created before cleaning so IsCurrent protects it, and Save then
            // writes the pruned list including the new pack.
            CreateCurrentPack();
            CleanPacks();
            Save();
        }

        void CreateCurrentPack()
        {
            _currentPack = new ClientServerPack();
            _currentPack.InitAnalytics();
            _currentPack.MarkAsCurrent();
            _packs.Add(_currentPack);
        }

        void CleanPacks()
        {
            for (int i = 0; i < _packs.Count; i++)
            {
                if (_packs[i].CanCleanPack())
                {
                    _packs[i].Clean();
                    _packs.RemoveAt(i);
                    // Steps back after RemoveAt so the element that shifted into index i is still
                    // checked.
                    i--;
                }
            }
        }

        public void OnDestroy()
        {
            if (CurrentPack != null)
            {
                CurrentPack.RemoveMarks();
            }
        }

        void Load()
        {
            _packs.Clear();

            string packs = CustomPlayerPrefs.GetString(CLIENT_SERVER_ANALYTICS_KEY, "[]");
            var arr = new JSONObject(packs);
            for (int i = 0; i < arr.Count; i++)
            {
                var serverPack = new ClientServerPack();
                var pack = serverPack.InitFromJson(arr[i]);
                _packs.Add(pack);
            }

            if (_packs.Count > 0)
            {
                // The last stored pack, the newest one created before this start-up, receives
                // CrashReport's collected reports.
                _packs[_packs.Count - 1].SaveCrashReports();
            }
        }

        public void Save()
        {
            var arr = new JSONObject();
            foreach (ClientServerPack pack in _packs)
            {
                arr.Add(pack.SerializeToJson());
            }

            CustomPlayerPrefs.SetString(CLIENT_SERVER_ANALYTICS_KEY, arr.ToString());
            CustomPlayerPrefs.Save();
        }
 
        public void Update()
        {

            if (MainMenuManager.HasInstance())
            {
                foreach (var pack in _packs)
                {
                    if (pack != CurrentPack && pack.ReadyForSending() && pack.HasError())
                    {
                        // A pack tied to another server is held back; a pack with no recorded
                        // server goes to whichever server is set now.
                        if (string.IsNullOrEmpty(pack.GameServer) || pack.GameServer == GlobalManager.Instance.Prefs.ServerName)
                        {
                            // Metadata is rewritten before sending. Send marks the pack as in
                            // progress, which keeps ReadyForSending false on later frames.
                            pack.SaveMeta();
                            pack.Send(MainMenuManager.Instance, GlobalManager.Instance.Prefs.Sid);
                        }
                    }
                }
            }

            _timeSincePackPing += Time.deltaTime;
            // With a lifetime of 120 seconds the lock file is renewed about every 120 s, well
            // inside the 240 s window that IsCurrent accepts.
            if (_timeSincePackPing > ClientServerPack.CURRENT_PACK_LIFETIME)
            {
                CurrentPack.MarkAsCurrent();
                _timeSincePackPing = 0f;
            }
        }

        public void CrashSent(SendCrashResponse response)
        {
            foreach (var pack in _packs)
            {
                if (pack.Path == response.Signature)
                {
                    // Any non-zero Rc leaves the pack unsent; once SendingInProgress is cleared,
                    // it can be sent again on a later frame.
                    pack.Sent = (response.Rc == 0) ? true : false;
                    pack.SendingInProgress = false;
                    SaveOnePack(pack.Path);
                }
            }
        }

        public void SaveOnePack(string path)
        {
            // If several packs share the path, the last one in the list wins.
            ClientServerPack targetPack = null;
            foreach (var pack in _packs)
            {
                if (pack.Path == path)
                {
                    targetPack = pack;
                }
            }

            if (targetPack == null)
            {
                return;
            }

            // Re-reads the stored array and replaces only the entries with the same path. Other
            // stored entries are written back as they were on disk, not from memory.
            string packs = CustomPlayerPrefs.GetString(CLIENT_SERVER_ANALYTICS_KEY, "[]");
            var arr = new JSONObject(packs);
            for (var i = 0; i < arr.Count; i++)
            {
                var serverPack = new ClientServerPack();
                var pack = serverPack.InitFromJson(arr[i]);
                if (pack.Path == path)
                {
                    arr[i] = targetPack.SerializeToJson();
                }
            }

            CustomPlayerPrefs.SetString(CLIENT_SERVER_ANALYTICS_KEY, arr.ToString());
            CustomPlayerPrefs.Save();
        }
    }
}
