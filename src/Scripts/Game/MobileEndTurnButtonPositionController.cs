/*
 * Drives a mobile end-turn control along a circular arc. While a finger drags upward,
 * ChangePosition maps the vertical offset onto a local Y between -290 and 389 and derives X from
 * the arc, and CanChangeTurn decides whether the drag went far enough. On release the caller picks
 * EndPlayerTurn or CancelChangingTurn, each of which starts a timed lerp that Update advances;
 * EndEnemyTurn brings the control back down. Init must run first, because every other method uses
 * the stored GameObject, and Update must run every frame both to time the touch and to advance the
 * animation.
 */
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class MobileEndTurnButtonPositionController
    {
        #region Fields

        private const float _minPosY = -290f;
        private const float _maxPosY = 389f;
        private const float _minOffsetToChangeTurn = 0.2f;
        
        /// <summary>
        /// Fraction of screen height that a drag must cover to move the control across the whole Y
        /// range.
        /// </summary>
        private const float _allDistanceForMouse = 0.441f;

        private const float _minChangeTurnTime = 0.1f;
        private const float _maxChangeTurnTime = 1f;

        /// <summary>
        /// Radius of the arc; the circle's centre is (_a, _b), used only by GetXWithY.
        /// </summary>
        private const float _circleR = 1060.4f;

        private const float _a = -185.3f;
        private const float _b = 69.3f;

        private GameObject _go;
        private float _initialZCoord;
        
        /// <summary>
        /// -1 is the sentinel for "no animation running", which Update tests before doing any
        /// interpolation.
        /// </summary>
        private float _currentAnimationTime = -1;
        private float _changeTurnAnimationTime;
        private float _initialAnimationPoint;
        private float _destinationAnimationPoint;

        private float _touchDuration;
        
        #endregion

        #region Properties

        public bool CanChangePlayer { get; set; }
        public bool EnemyTurn { get; private set; }

        #endregion

        public void Init(GameObject go)
        {
            _go = go;
            _initialZCoord = _go.transform.localPosition.z;
            CanChangePlayer = true;
            EnemyTurn = false;
        }

        public void ChangePosition(Vector2 mousePosition, Vector2 initialTouchPos)
        {
            // Example on a 1000-pixel-high screen: the full range takes 441 pixels, so a
            // 220.5-pixel drag gives 0.5 * 679 - 290 = 49.5. A longer drag is capped at 389, and a
            // downward drag is raised to -290 on the next line.
            float y = Mathf.Min((mousePosition.y - initialTouchPos.y) / (_allDistanceForMouse * Screen.height) * (_maxPosY - _minPosY) + _minPosY, _maxPosY);
            y = Mathf.Max(y, _minPosY);
            float x = GetXWithY(y);
            _go.transform.localPosition = new Vector3(x, y, _initialZCoord);
        }

        public bool CanChangeTurn(Vector2 mousePosition, Vector2 initialTouchPos)
        {
            // On a 1000-pixel-high screen this needs at least 0.2 * 441 = 88.2 pixels of upward
            // drag.
            return (mousePosition.y - initialTouchPos.y) / (_allDistanceForMouse * Screen.height) >= _minOffsetToChangeTurn;
        }

        private float GetXWithY(float y)
        {
            // Solves (x - a)^2 + (y - b)^2 = R^2 for the positive root. Within the clamped Y range
            // |y - b| is at most 359.3, well under R, so the square root is never taken of a
            // negative number.
            return Mathf.Sqrt(-_b * _b + 2 * _b * y + _circleR * _circleR - y * y) + _a;
        }

        public void Update()
        {
            // The press resets the touch timer and holding accumulates it; the end and cancel
            // animations use this duration to set their speed.
            if (Input.GetMouseButtonDown(0))
            {
                _touchDuration = 0;
            }
            else if (Input.GetMouseButton(0))
            {
                _touchDuration += Time.deltaTime;
            }

            if (_currentAnimationTime == -1)
                return;
            _currentAnimationTime += Time.deltaTime;
            // Mathf.Lerp clamps its fraction to 1, so the frame that overshoots the duration lands
            // exactly on the destination.
            float y = Mathf.Lerp(_initialAnimationPoint, _destinationAnimationPoint, _currentAnimationTime / _changeTurnAnimationTime);
            // The sentinel is reset here, but this frame still applies the final position below.
            if (_currentAnimationTime >= _changeTurnAnimationTime)
            {
                _currentAnimationTime = -1;
                CanChangePlayer = true;
            }
            float x = GetXWithY(y);
            _go.transform.localPosition = new Vector3(x, y, _initialZCoord);
        }

        public void CancelChangingTurn()
        {
            // A cancel animation lasts as long as the finger was held, clamped to between 0.1 and
            // 1 second.
            float time = Mathf.Min(_maxChangeTurnTime, _touchDuration);
            time = Mathf.Max(_minChangeTurnTime, time);
            PlayChangeTurnAnimation(_go.transform.localPosition.y, _minPosY, time);
        }

        public void EndPlayerTurn()
        {
            float time;
            if (_touchDuration > 0)
            {
                // Scales the touch duration by the ratio of remaining distance to covered
                // distance, so the control keeps its average drag speed. Covering half the range
                // gives 2 - 1 = 1 times the duration; covering a quarter gives 3 times. At the
                // bottom the float division yields infinity, which the clamp turns into 1 second.
                time = ((_maxPosY - _minPosY) / (_go.transform.localPosition.y - _minPosY) - 1) * _touchDuration;
                time = Mathf.Min(_maxChangeTurnTime, time);
                time = Mathf.Max(_minChangeTurnTime, time);
            }
            else
            {
                // With no recorded touch, the animation takes a fixed 1 second.
                time = 1f;
            }
            PlayChangeTurnAnimation(_go.transform.localPosition.y, _maxPosY, time);
            EnemyTurn = true;
        }

        public void EndEnemyTurn()
        {
            PlayChangeTurnAnimation(_go.transform.localPosition.y, _minPosY, 1);
            EnemyTurn = false;
        }

        /// <summary>
        /// Each animation starts from wherever the control is now; CanChangePlayer stays false
        /// until Update finishes it.
        /// </summary>
        private void PlayChangeTurnAnimation(float from, float to, float time)
        {
            _currentAnimationTime = 0;
            _initialAnimationPoint = from;
            _destinationAnimationPoint = to;
            _changeTurnAnimationTime = time;
            CanChangePlayer = false;
        }
    }
}
