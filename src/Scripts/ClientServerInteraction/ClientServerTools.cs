/*
 * Exposes the client id stored in GlobalManager's prefs as a read-only device identifier; nothing
 * is computed here.
 */
using System.Security.Cryptography;
using UnityEngine;
using Assets.Scripts.Game;

namespace Assets.Scripts.ClientServerInteraction
{
    public static class ClientServerTools
    {
        public static string DeviceUniqueId
        {
            get { return GlobalManager.Instance.Prefs.ClientId; }
        }
    }
}
