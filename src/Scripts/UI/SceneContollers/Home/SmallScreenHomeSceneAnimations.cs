/*
 * Runs the small-screen home layout: the missions button slides away, the news panel opens and
 * collapses, and booster and mission count badges refresh. Init must be called before the first
 * Update, because Update reads the user state and quests that Init stores. Init sets up two
 * animators and schedules both the missions slide and a news collapse after
 * _delayBeforeHidingButtons. It also binds the show and hide news buttons to ShowNews and
 * HideNews. The TimerUnit it creates drives the delayed calls and is disposed in OnDestroy.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Data.DailyQuests;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.PremadeAnimations;
using Assets.Scripts.UI.Core.Stacking;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.Utils;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.SceneContollers.Home
{
    public class SmallScreenHomeSceneAnimations : MonoBehaviour
    {
        /// <summary>
        /// The offset for the missions button's state 0, and the position shift for the news
        /// panel's opened state.
        /// </summary>
        [SerializeField] private Vector2 _buttonsHideOffset;

        /// <summary>
        /// The extra size given to the news container in its opened state 0.
        /// </summary>
        [SerializeField]
        private Vector2 _newsAddSize;
        
        /// <summary>
        /// The wait before the missions button slides away and the news panel collapses on its own.
        /// </summary>
        [SerializeField] private float _delayBeforeHidingButtons;

        /// <summary>
        /// The duration of both the missions slide and every news open or close transition.
        /// </summary>
        [SerializeField] private float _hidingButtonsTime;

        [SerializeField] private GameObject _openMissionsGameObject;

        [SerializeField] private GameObject _newsContainer;

        [SerializeField] private Button _showNews;

        [SerializeField] private Button _hideNews;
        
        [SerializeField] private GameObject[] _hideNewsGroup;

        [SerializeField] private GameObject[] _showNewsGroup;

        [SerializeField] private CanvasGroup _hideNewsCanvas;

        [SerializeField] private CanvasGroup _showNewsCanvas;
        
        [SerializeField] private GameObject _boostersCountGameObject;

        [SerializeField] private GameObject _missionsCountGameObject;

        [SerializeField] private Text _boostersCountText;

        [SerializeField] private Text _missionsCountText;

        private TimerUnit _timerUnit;

        private UserState _userState;

        private AllQuests _allQuests;

        private RectTransform _openNewsRectTransform;

        private Vector2 _initialNewsPosition;

        private Vector2 _initialNewsSize;

        private TheAnimator _newsAnimator;

        /// <summary>
        /// The timer is tied to the related stackable UI element, and all delayed calls in this
        /// class go through it.
        /// </summary>
        public void Init(UserActionsBinder actionsBinder, IStackableUiElement relatedStackableUiElement, UserState userState, AllQuests allQuests)
        {
            _timerUnit = new TimerUnit(relatedStackableUiElement);

            _userState = userState;
            _allQuests = allQuests;

            var missonsTransformUnit = new RectTransformUnit(_openMissionsGameObject.GetComponent<RectTransform>());

            // State 0 is the hidden offset and state 1 the resting position; the delayed call
            // moves the missions button to state 0.
            TheAnimator missionsTransform = new TheAnimator(new List<IAnimatorStateUnit>
                                                                {
                                                                    new TransformAnimatorStateUnit(
                                                                        missonsTransformUnit, 
                                                                        Vector2.zero, 
                                                                        _buttonsHideOffset, 
                                                                        true),
                                                                    new TransformAnimatorStateUnit(
                                                                        missonsTransformUnit,
                                                                        Vector2.zero,
                                                                        Vector2.zero,
                                                                        true)
                                                                });

            // The missions button moves only once, to state 0; nothing here moves it back to state
            // 1.
            _timerUnit.InvokeLater(()=>missionsTransform.TransiteToNextState(0, _hidingButtonsTime, EaseType.EaseOutSine), _delayBeforeHidingButtons);

            var newsContainerTransformUnit = new RectTransformUnit(_newsContainer.GetComponent<RectTransform>());

            // State 0 opens the news: the show canvas is fully visible, the hide canvas is
            // transparent, and the container is enlarged and shifted. State 1 reverses the canvas
            // alphas and returns the container to zero size and offset. In each state, one
            // callback turns on both groups, and the other leaves only the show group active
            // (state 0) or only the hide group (state 1).
            _newsAnimator = new TheAnimator(
                                            new List<IAnimatorStateUnit>
                                                {
                                                    new CompositeAnimatorStateUnit(new IAnimatorStateUnit[]
                                                        {
                                                            new CanvasGroupAnimatorStateUnit(_showNewsCanvas, 1),
                                                            new CanvasGroupAnimatorStateUnit(_hideNewsCanvas, 0),
                                                            new TransformAnimatorStateUnit(newsContainerTransformUnit, _newsAddSize, _buttonsHideOffset, true),
                                                            new CallbacksAnimatorStateUnit(() => SetNewsGroupState(true, true), () => SetNewsGroupState(true, false))
                                                        }),
                                                   new CompositeAnimatorStateUnit(new IAnimatorStateUnit[]
                                                       {
                                                           new CanvasGroupAnimatorStateUnit(_showNewsCanvas, 0),
                                                           new CanvasGroupAnimatorStateUnit(_hideNewsCanvas, 1),
                                                           new TransformAnimatorStateUnit(newsContainerTransformUnit, Vector2.zero, Vector2.zero, true),
                                                           new CallbacksAnimatorStateUnit(()=>SetNewsGroupState(true, true), ()=> SetNewsGroupState(false, true))
                                                       })
                                                });

            // Collapses the news on its own after the delay. If the user presses hide first,
            // HideNews cancels this pending call.
            _timerUnit.InvokeLater(HideNews, _delayBeforeHidingButtons);

            actionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_showNews), ShowNews);
            actionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_hideNews), HideNews);
        }

        /// <summary>
        /// A null array is skipped, but each element of a non-null array must be non-null.
        /// </summary>
        private void SetNewsGroupState(bool showOpenedGroup, bool showClosedGroup)
        {
            if (_showNewsGroup != null)
            {
                foreach (var group in _showNewsGroup)
                {
                    @group.gameObject.SetActive(showOpenedGroup);
                }
            }

            if (_hideNewsGroup != null)
            {
                foreach (var group in _hideNewsGroup)
                {
                    @group.gameObject.SetActive(showClosedGroup);
                }
            }
        }

        /// <summary>
        /// The pending delayed call is cancelled first, so a manual hide is not followed by a
        /// second, repeated collapse.
        /// </summary>
        private void HideNews()
        {
            _timerUnit.CancelInvokeLater(HideNews);
            _newsAnimator.TransiteToNextState(1, _hidingButtonsTime, EaseType.EaseOutSine);
        }

        /// <summary>
        /// Uses an ease-in curve for opening, while closing eases out, and both take
        /// _hidingButtonsTime.
        /// </summary>
        private void ShowNews()
        {
            _newsAnimator.TransiteToNextState(0, _hidingButtonsTime, EaseType.EaseInSine);
        }

        /// <summary>
        /// Runs every frame. Each label and badge is optional, and a badge is active only while its
        /// count is above zero; for example, 3 quests show "3", and 0 quests hide the badge.
        /// </summary>
        public void Update()
        {
            if (_missionsCountText != null)
            {
                _missionsCountText.text = _allQuests.Quests.Count + string.Empty;
            }

            if (_missionsCountGameObject != null)
            {
                _missionsCountGameObject.gameObject.SetActive(_allQuests.Quests.Count > 0);
            }

            if (_boostersCountText != null)
            {
                _boostersCountText.text = _userState.BoostersCount + string.Empty;
            }

            if (_boostersCountGameObject != null)
            {
                _boostersCountGameObject.gameObject.SetActive(_userState.BoostersCount > 0);
            }
        }

        private void OnDestroy()
        {
            _timerUnit.Dispose();
        }
    }
}
