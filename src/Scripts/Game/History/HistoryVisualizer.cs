/*
 * Keeps a fixed set of seven history buttons along a circular arc, each holding one LogAction. New
 * actions fill the buttons in order; once all are used, older actions shift one slot toward the
 * start and the newest takes the last slot. Every change re-tweens all buttons to their arc
 * positions, and the last created instance is published through the static Instance.
 */
using Assets.Scripts.Game.Data;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;

namespace Assets.Scripts.Game.History
{
    using UnityEngine;

    public class HistoryVisualizer : MonoBehaviour
    {
        public static HistoryVisualizer Instance;

        public HistoryElement HistoryElement;
        public Transform Anchor;

        public const int HISTORY_BUTTONS_COUNT = 7;
        private int _historyButtonsCount = 0;

        private List<HistoryButton> _historyButtons = new List<HistoryButton>();

        public Vector3 INITIAL_POSITION = new Vector3(1000, 10, 0);
        public float RADIUS = 1000;

        public float START_ANGLE = 200;
        public float END_ANGLE = 160;

        public float Scale = 1;

        public bool StartFromCenter = false;

        public int HistoryButtonCount { get { return _historyButtonsCount; } }

        /// <summary>
        /// Angles run from START_ANGLE to END_ANGLE in equal steps; with the defaults the step is
        /// -40 / 6 ≈ -6.67 degrees, so button 0 sits at 200°, button 3 at 180° and button 6 at 160°
        /// around INITIAL_POSITION.
        /// </summary>
        private Vector3 GetButtonLocalPosition(int index)
        {
            var angleSpace = (END_ANGLE - START_ANGLE) / (HISTORY_BUTTONS_COUNT - 1);
            var angle = START_ANGLE + angleSpace * index;

            if (StartFromCenter)
            {
                // Each hidden button shifts the angles by half a step, centring the visible ones;
                // with 3 of 7 visible the shift is 2 steps, putting button 1 at 180°.
                angle += _historyButtons.Sum((hb) => hb.gameObject.activeSelf == false ? 1 : 0) * angleSpace / 2;
            }

            var position = INITIAL_POSITION + new Vector3(RADIUS * Mathf.Cos(Mathf.Deg2Rad * angle), RADIUS * Mathf.Sin(Mathf.Deg2Rad * angle));

            return position;
        }

        public void Awake()
        {
            Instance = this;
            if (Anchor != null)
            {
                transform.SetParent(Anchor, false);
                transform.localScale = new Vector3(1, 1, 1);
                transform.localPosition = new Vector3(0, 0, 0);
            }

            // The buttons are created once from the "HistoryButton" resource and get placeholder
            // actions whose Type is their index; UpdatePositions then hides them all because
            // nothing has been logged yet.
            for (var i = 0; i < HISTORY_BUTTONS_COUNT; ++i)
            {

                GameObject buttonGo = Instantiate(Resources.Load("HistoryButton")) as GameObject;
                buttonGo.transform.parent = transform;
                buttonGo.transform.localPosition = GetButtonLocalPosition(i);
                buttonGo.transform.localScale = new Vector3(1, 1, 1);

                _historyButtons.Add(buttonGo.GetComponent<HistoryButton>());
            }

            for (var i = 0; i < _historyButtons.Count; ++i)
            {

                var button = _historyButtons[i];
                button.HistoryVisualizer = this;
                button.Action = new LogAction{ Type = string.Empty + i };
            }

            UpdatePositions();
        }

        public void LogAction(LogAction action)
        {
            if (_historyButtonsCount >= _historyButtons.Count)
            {
                // Shifts actions and positions down by one slot, dropping the action in slot 0.
                for (var i = 0; i < Mathf.Min(_historyButtonsCount, _historyButtons.Count) - 1; ++i)
                {
                    _historyButtons[i].Action = _historyButtons[i + 1].Action;
                    _historyButtons[i].transform.localPosition = _historyButtons[i + 1].transform.localPosition;
                }
              
            }

            _historyButtons[Mathf.Min(_historyButtonsCount, _historyButtons.Count - 1)].Action = action;
            // The new button starts past the arc's end, so the tween in UpdatePositions slides it
            // into place.
            _historyButtons[Mathf.Min(_historyButtonsCount, _historyButtons.Count - 1)].transform.localPosition = GetButtonLocalPosition(HISTORY_BUTTONS_COUNT + 1);
            // The counter keeps growing past the button count, so HistoryButtonCount reports all
            // logged actions while the Min calls above cap the slot.
            ++_historyButtonsCount;
            UpdatePositions();
            
        }

        public void UpdatePositions()
        {
            for (var i = 0; i < _historyButtons.Count; ++i)
            {
                // Visibility is set before positions are computed because StartFromCenter counts
                // the hidden buttons.
                _historyButtons[i].gameObject.SetActive(i < _historyButtonsCount);
            }

            for (var i = 0; i < _historyButtons.Count; ++i)
            {
                _historyButtons[i].gameObject.transform.localScale = new Vector3(Scale, Scale, 1);

                HOTween.To(_historyButtons[i].transform, 0.2f, "localPosition", GetButtonLocalPosition(i));
            }

        }
    } 
}
