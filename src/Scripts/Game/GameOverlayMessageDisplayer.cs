/*
 * Shows an emote's text in an overlay that grows vertically into view and collapses again after a
 * delay. Awake builds a two-state animator on one RectTransform: state 0 has a y scale of 0, and
 * state 1 has full scale. Each DisplayMessage call snaps to state 0, cancels any pending hide,
 * schedules a new hide, and animates to state 1. A new emote therefore restarts the display and
 * its timer.
 */
using System.Collections.Generic;
using Assets.Scripts.Emotes;
using Assets.Scripts.UI.Core.PremadeAnimations;
using Assets.Scripts.Utils;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public interface IOverlayMessageDisplayer
    {
        void DisplayMessage(Emote message);
    }

    public class GameOverlayMessageDisplayer : MonoBehaviour, IOverlayMessageDisplayer
    {
        [SerializeField]
        private Text _text;
        [SerializeField]
        private RectTransform _rectTransformForAnimation;
        private TheAnimator _theAnimator;
        private TimerUnit _timerUnit;
        [SerializeField]
        private float _delayBeforeHidingButtons = 3f;
        [SerializeField]
        private float _hidingButtonsTime = 0.5f;


        private void Awake()
        {
            var rectTransformUnit = new RectTransformUnit(_rectTransformForAnimation);
            _timerUnit = new TimerUnit(false);
            _theAnimator = new TheAnimator(
                new List<IAnimatorStateUnit>()
                {
                    new TransformScaleAnimatorStateUnit(rectTransformUnit, new Vector2(1,0)),
                    new TransformScaleAnimatorStateUnit(rectTransformUnit, new Vector2(1,1)),
                });
        }

        public void DisplayMessage(Emote message)
        {
            // Emotes with a null or empty FullMessage are ignored, so the current overlay and its
            // pending hide are left as they were.
            if (!string.IsNullOrEmpty(message.FullMessage))
            {
                _text.text = message.FullMessage;

                _theAnimator.TransiteToNextState(0, 0, EaseType.EaseOutSine);
                _timerUnit.CancelInvokeLater();
                // The hide is scheduled from the call time. With the defaults of 3 + 0.5, it
                // starts at 3.5 s, which is 3 s after the 0.5 s grow finishes, and it runs 0.5 s.
                _timerUnit.InvokeLater(() => _theAnimator.TransiteToNextState(0, _hidingButtonsTime, EaseType.EaseOutSine), _delayBeforeHidingButtons + _hidingButtonsTime);
                _theAnimator.TransiteToNextState(1, _hidingButtonsTime, EaseType.EaseOutSine);
            }
        }
    }
}
