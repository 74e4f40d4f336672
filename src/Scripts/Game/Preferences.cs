/*
 * Serializable connection and login settings. ClientId gets a random suffix from 0 to 999, since
 * the integer Random.Range excludes its upper bound. Sid wraps a private field.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    [System.Serializable]
    public class Preferences
    {
        private string _sid = string.Empty;

        public string ServerName = "devserver";
        public string ClientId = "Player_" + UnityEngine.Random.Range(0, 1000);
        public string Login = string.Empty;
        public string Password = string.Empty;

        public string Sid
        {
            get { return _sid; }
            set { _sid = value; }
        }
    }
}
