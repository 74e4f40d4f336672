using Assets.Scripts.Engine;
using Assets.Scripts.Log;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Watches the answers to the keep-alive ping. While a long request (sign-in, loading the player's
    /// data) runs, a longer silence is allowed; past the allowed time it reports the connection lost.
    /// </summary>
    public class HelperCheckInternetConnection : UnitySingleton<HelperCheckInternetConnection>
    {
        public const float COMMON_TIMEOUT = 90f;
        public const float LONG_TIMEOUT = 180f;

        private float _timeout = COMMON_TIMEOUT;
        private float _lastSuccess;
        private bool _reported;

        public bool IsConnectionLost
        {
            get { return Time.realtimeSinceStartup - _lastSuccess > _timeout; }
        }

        protected override void LateAwake()
        {
            base.LateAwake();
            _lastSuccess = Time.realtimeSinceStartup;
        }

        public void SetLongRequestMode()
        {
            _timeout = LONG_TIMEOUT;
        }

        public void SetCommonRequestMode()
        {
            _timeout = COMMON_TIMEOUT;
        }

        public void SetPingIsSuccess()
        {
            _lastSuccess = Time.realtimeSinceStartup;
            _reported = false;
        }

        private void Update()
        {
            if (!_reported && IsConnectionLost)
            {
                _reported = true;
                ScLogger.W("No answer to the ping for " + _timeout + " s", ScLogger.ModuleType.MainSocket);
            }
        }
    }
}
