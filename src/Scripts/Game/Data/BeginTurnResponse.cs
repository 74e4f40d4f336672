/*
 * Parses the start of a turn: the player index, the server's time allowance and maximum, and
 * whether the limit is absent. It also stamps the local delivery time so RealTime can subtract the
 * seconds elapsed since arrival. Perfom hands the response to the game manager.
 */
using UnityEngine;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data {
    public class BeginTurnResponse : BaseResponse {
        private int _time;
        private int _playerIndex;
        private int _maxTime;
        private float _deliveryTime;
        private bool _isInfinite;

        #region Свойства

        public int Time {
            get { return _time; }
        }

        public int MaxTime {
            get { return _maxTime; }
        }
        /// <summary>
        /// Время без учета тех, которые потратил игрок, когда ход был не у него
        /// </summary>
        public int RealTime {
            // Subtracts whole seconds passed since Init, truncated. For example, Time 60,
            // delivered at 100.0 and read at 107.5 gives 60 - 7 = 53; the result can go below
            // zero.
            get { return Time - (int)(UnityEngine.Time.realtimeSinceStartup - _deliveryTime); }
        }

        public int PlayerIndex {
            get { return _playerIndex; }
            set { _playerIndex = value; }
        }

        public bool IsInfinite {
            get { return _isInfinite; }
        }

        #endregion

        public override IResponse Init(JSONObject json) {
            // A null time value marks an infinite turn; the flag is taken before GetField
            // overwrites _time.
            _isInfinite = json[TYPE_KEY_TIME].IsNull;

            json.GetField(ref _time, TYPE_KEY_TIME, delegate(string s) { _time = 0; });
            if (_isInfinite) {
                // Infinite turns are given 120 as their Time value.
                _time = 120;
            }
            // A missing max_time also defaults to 120.
            json.GetField(ref _maxTime, TYPE_KEY_MAX_TIME, delegate(string s) { _maxTime = 120; });
            json.GetField(ref _playerIndex, TYPE_KEY_PLAYER_INDEX, delegate(string s) { _playerIndex = 0; });
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });

            // Recorded after parsing; RealTime measures elapsed time from this moment.
            _deliveryTime = UnityEngine.Time.realtimeSinceStartup;
            return this;
        }

        public override IResponse CreateInstance() {
            return new BeginTurnResponse();
        }

        public override void Perfom() {
            NoSingleton<GameManager>.Instance.UpdateIndexAndTime(GetTime(), this, false);
        }

        public override float GetTime() {
            // Multiplying by zero makes the reported duration zero for any finite TimeScaler.
            return NoSingleton<GameManager>.Instance.TimeScaler * 0;
        }
    }
}
