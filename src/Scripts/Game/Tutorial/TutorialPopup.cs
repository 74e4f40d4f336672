/*
 * Drives the tutorial overlay: a popup with text and two buttons, a fade, pooled arrow and frame
 * highlight effects, pulsing text tweens and a repeatable timed action. On small screens,
 * visibility and text go through the commissar popup instead of the large popup. The Add methods
 * hand out pool entries in order from a cursor, so a reset through SetDefaults, SetDefaultsAlt or
 * ClearArrows has to come before entries are reused. Each frame, Update runs any override action,
 * recomputes whether the options button shows, and advances the delayed action. SetDefaults runs
 * from LateAwake, so the popup starts in its reset state.
 */
namespace Assets.Scripts.Game.Tutorial
{
    using Assets.A_A_Test_place.Script;
    using Assets.Scripts.AssetManagement;
    using Assets.Scripts.Effects;
    using Assets.Scripts.Engine;
    using Assets.Scripts.Localization;
    using Assets.Scripts.Popups;
    using Assets.Scripts.UI.SceneContollers.Game;
    using Holoville.HOTween;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class TutorialPopup : UnitySingleton<TutorialPopup>
    {
        /// <summary>
        /// Objects mirrored on X by SetAnchor: scale x becomes 1 for a left anchor and -1 for a
        /// right one.
        /// </summary>
        [SerializeField] private GameObject[] _objectsToRevertHorizontal;
        [SerializeField] private GameObject _popup;
        [SerializeField] private RectTransform _anchor;
        [SerializeField] private GameObject _arrowsNode;
        [SerializeField] private GameObject _framesNode;
        [SerializeField] private Text _text;
        [SerializeField] private GameObject _fade;
        [SerializeField] private Button _buttonLeft;
        [SerializeField] private Button _buttonRight;
        [SerializeField] private Text _leftText;
        [SerializeField] private Text _rightText;
        /// <summary>
        /// Actions run by LeftClick and RightClick; after SetDefaults both just hide the popup.
        /// </summary>
        [SerializeField] private Action _leftButtonAction = null;
        [SerializeField] private Action _rightButtonAction = null;
        /// <summary>
        /// Runs at the start of every Update while set; OverrideUpdate replaces it, and passing
        /// null stops it.
        /// </summary>
        [SerializeField] private Action _overrideAction = null;
        [SerializeField] private TutorialCommissarPopup _commissar;
        [SerializeField] private EffectSkeleton _borodina;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private Canvas _canvas;
        [SerializeField] private Canvas _canvas2;
        [SerializeField] public UnityEngine.Camera Camera;
        [SerializeField] public UnityEngine.Camera FrameCamera;
        [SerializeField] private Button _tutorialButton;
        [SerializeField] private Button _smallScreenOptionsButton;
        [SerializeField] private Text[] _comissarButtonTexts;

        /// <summary>
        /// Pools of arrow and frame effects, grown on demand and reused from the start after a
        /// reset.
        /// </summary>
        [SerializeField] private List<EffectSkeleton> _arrowsCache = new List<EffectSkeleton>();
        [SerializeField] private List<EffectSkeleton> _framesCache = new List<EffectSkeleton>();

        /// <summary>
        /// Index of the last arrow or frame handed out; -1 means none, so the next request takes
        /// entry 0.
        /// </summary>
        private int _curArrow = -1;
        private int _curFrame = -1;

        /// <summary>
        /// Set by DeactivateOptionsButton to keep the options button hidden in Update; only
        /// SetDefaults clears it.
        /// </summary>
        private bool _optionsButtonsLocked = false;

        private List<Tweener> _tweeners = new List<Tweener>();

        /// <summary>
        /// State of the repeatable timed action, configured by SetDelayedAction and advanced by
        /// UpdateDelayedAction.
        /// </summary>
        private Action _delayedAction;
        private Action _delayedActionCancelAction;
        private Func<bool> _delayedActionCancelCondition;
        private float _delayedActionFrequency;
        /// <summary>
        /// Remaining runs: a negative value repeats without limit, and 0 stops further runs.
        /// </summary>
        private int _delayedActionAmount;

        private float _currentTimeBeforeDelayedAction = 0f;

        /// <summary>
        /// True after the action has run; holds the timer until the cancel condition becomes true.
        /// </summary>
        private bool _waitForCancelDelayedAction = false;

        public TutorialCommissarPopup Commissar
        {
            get
            {
                return _commissar;
            }
        }

        protected override void LateAwake()
        {
            base.LateAwake();
            SetDefaults();
        }

        /// <summary>
        /// Shows the popup and cycles the anchor through the four corners, one second each, without
        /// end.
        /// </summary>
        IEnumerator TestAnchors()
        {
            SetPopupVisibily(true, true, true);
            while (true)
            {
                SetAnchor(true, true);
                yield return new WaitForSeconds(1);
                SetAnchor(true, false);
                yield return new WaitForSeconds(1);
                SetAnchor(false, false);
                yield return new WaitForSeconds(1);
                SetAnchor(false, true);
                yield return new WaitForSeconds(1);
            }
        }

        /// <summary>
        /// Also turns the commissar left or right to match the side, then anchors with no offset.
        /// </summary>
        public void SetAnchor(bool left, bool bottom)
        {
            if(_commissar != null)
            {
                _commissar.SetDirection(left ? "left" : "right");
            }

            SetAnchor(left, bottom, Vector2.zero);
        }

        /// <summary>
        /// Pins the anchor 800 units from the left or right edge and 350 from the bottom or top,
        /// with zero size; offset.y adds to the horizontal inset and offset.x to the vertical one.
        /// Example: left false, bottom true, offset (10, 20) gives 820 from the right edge and 360
        /// from the bottom.
        /// </summary>
        public void SetAnchor(bool left, bool bottom, Vector2 offset)
        {
            var horizontal = 800 + offset.y;
            var vertical = 350 + offset.x;
            if (_anchor != null)
            {
                _anchor.SetInsetAndSizeFromParentEdge(
                    left ? RectTransform.Edge.Left : RectTransform.Edge.Right,
                    horizontal,
                    0);
                _anchor.SetInsetAndSizeFromParentEdge(
                    bottom ? RectTransform.Edge.Bottom : RectTransform.Edge.Top,
                    vertical,
                    0);
                // Mirrors the listed objects toward the anchor's side; this is skipped entirely
                // when no anchor is assigned.
                foreach (var obj in _objectsToRevertHorizontal)
                {
                    obj.transform.localScale = new Vector3(left ? 1 : -1, 1, 1);
                }
            }
        }

        /// <summary>
        /// Advances the arrow cursor and returns the pooled entry there. When the pool is
        /// exhausted, it creates a new effect, parents it under the arrows node and appends it.
        /// Example: with 2 pooled arrows and the cursor at 1, the next call moves to 2 and creates
        /// a third.
        /// </summary>
        private EffectSkeleton GetOrAddArrowToCache()
        {
            _curArrow++;
            if (_arrowsCache.Count > _curArrow)
            {
                return _arrowsCache[_curArrow];
            }
            var effectSkeleton = EffectContainer.Instance.GetEffect("tire_tutor", false, new EffectSkeletonInfo());
            _arrowsCache.Add(effectSkeleton);
            _arrowsCache[_curArrow].transform.parent = _arrowsNode.transform;
            return _arrowsCache[_curArrow];
        }

        /// <summary>
        /// True when any enabled frame has an anchored X above 50; null or disabled frames and
        /// frames without a RectTransform are ignored.
        /// </summary>
        public bool AreAnyFramesOnRightSide()
        {
            foreach (var frame in _framesCache)
            {
                if (frame != null && frame.IsEnabled)
                {
                    var rectTransf = frame.GetComponent<RectTransform>();
                    if (rectTransf != null)
                    {
                        if (rectTransf.anchoredPosition.x > 50)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same pooling as for arrows, with new frames parented under the frames node's
        /// RectTransform.
        /// </summary>
        private EffectSkeleton GetOrAddFrameToCache()
        {
            _curFrame++;
            if (_framesCache.Count > _curFrame)
            {
                return _framesCache[_curFrame];
            }
            var effectSkeleton = EffectContainer.Instance.GetEffect("Contour_yellow", false, new EffectSkeletonInfo());
            _framesCache.Add(effectSkeleton);
            _framesCache[_curFrame].GetComponent<RectTransform>().parent = _framesNode.GetComponent<RectTransform>();
            return _framesCache[_curFrame];
        }

        /// <summary>
        /// Resets the frame's own transform to the origin at unit scale, then applies position and
        /// localSize to its FrameImage child instead, as local position and sizeDelta.
        /// </summary>
        public EffectSkeleton AddFrame(Vector3 position, Vector3 localSize)
        {
            var frame = GetOrAddFrameToCache();
            var frameImage = frame.GetComponent<TutorialFrameController>().FrameImage;
            var frameRect = frame.GetComponent<RectTransform>();
            frameRect.transform.localScale = new Vector3(1, 1, 1);
            frameRect.transform.localPosition = Vector3.zero;
            frameImage.GetComponent<RectTransform>().sizeDelta = localSize;
            frameImage.GetComponent<RectTransform>().localPosition = position;
            frame.IsEnabled = true;
            return frame;
        }

        /// <summary>
        /// Hands out a frame at the origin and returns its controller so the caller can place it.
        /// </summary>
        public TutorialFrameController AddFrame()
        {
            var frame = GetOrAddFrameToCache();
            var frameRect = frame.GetComponent<RectTransform>();
            frameRect.transform.localScale = new Vector3(1, 1, 1);
            frameRect.transform.localPosition = Vector3.zero;
            frame.IsEnabled = true;
            return frame.GetComponent<TutorialFrameController>();
        }


        /// <summary>
        /// Unlike AddFrame, the position here is in world space, while scale and rotation are
        /// local.
        /// </summary>
        public EffectSkeleton AddArrow(Vector3 position, Vector3 localScale, Vector3 localRotation)
        {

            var arrow = GetOrAddArrowToCache();
            arrow.transform.localScale = localScale;
            arrow.transform.localEulerAngles = localRotation;
            arrow.transform.position = position;
            arrow.IsEnabled = true;
            return arrow;
        }

        /// <summary>
        /// Hands out an arrow at the world origin with identity scale and rotation and returns its
        /// controller for the caller to place.
        /// </summary>
        public TutorialArrowController AddArrow()
        {
            var arrow = GetOrAddArrowToCache();
            arrow.transform.localScale = Vector3.one;
            arrow.transform.localEulerAngles = Vector3.zero;
            arrow.transform.position = Vector3.zero;
            arrow.IsEnabled = true;
            return arrow.GetComponent<TutorialArrowController>();
        }

        public EffectSkeleton AddArrow(Vector3 position)
        {
            return AddArrow(position, new Vector3(1, 1, 1), new Vector3(0, 0, 0));
        }

        /// <summary>
        /// Starts an endless yoyo tween that scales the object to 2.2 over 0.6 s each way, and
        /// keeps it so ClearTextPulseAlpha can stop it.
        /// </summary>
        public void AddTextPulseAlpha(GameObject text)
        {
            _tweeners.Add(HOTween.To(text.transform, 0.6f, new TweenParms()
                .Prop("localScale", new Vector3(2.2f, 2.2f, 2.2f))
                .Loops(-1, LoopType.Yoyo)
                .Ease(EaseType.EaseInOutQuad)));
        }

        /// <summary>
        /// Resets each tweened transform to unit scale, lets an attached SetStatSize reapply its
        /// scale, then kills the tween. The cast holds because AddTextPulseAlpha only tweens
        /// transforms.
        /// </summary>
        public void ClearTextPulseAlpha()
        {
            foreach (var tweener in _tweeners)
            {
                if (tweener.target != null)
                {
                    var cast = ((Transform)tweener.target);
                    cast.transform.localScale = Vector3.one;
                    var setSize = cast.GetComponent<SetStatSize>();
                    if (setSize != null)
                    {
                        setSize.UpdateScale();
                    }
                }
                tweener.Kill();
            }

            _tweeners.Clear();
        }

        public void SetCanvasAlpha(float alpha)
        {
            _canvasGroup.alpha = alpha;
        }

        /// <summary>
        /// On small screens everything goes through the commissar popup and the fade is left
        /// untouched. Otherwise, hiding also force-disables the _borodina effect and hides the
        /// commissar, and the canvas and camera stay active while any of the three flags is set.
        /// </summary>
        public void SetPopupVisibily(bool visibility, bool fadeVisibility, bool arrows = false)
        {
            if (Versions.IsSmallScreen)
            {
                SetCommissarPopupVisibily(visibility, fadeVisibility, arrows);
            }
            else
            {
                _borodina.IsEnabled = visibility;
                if (!_borodina.IsEnabled)
                {
                    _borodina.ForceDisableEffect();
                    _commissar.HidePopup();
                }
                _popup.gameObject.SetActive(visibility);
                _fade.gameObject.SetActive(fadeVisibility);
                _arrowsNode.gameObject.SetActive(arrows);
                _framesNode.gameObject.SetActive(arrows);
                _canvas.gameObject.SetActive(visibility || fadeVisibility || arrows);
                Camera.gameObject.SetActive(visibility || fadeVisibility || arrows);
            }
        }

        /// <summary>
        /// Toggles the second canvas as well as the first; the arrows flag drives both the arrows
        /// node and the frames node.
        /// </summary>
        public void SetCommissarPopupVisibily(bool visibility, bool fadeVisibility, bool arrows)
        {
            if (visibility)
            {
                _commissar.ShowPopup();
            }
            else
            {
                _commissar.HidePopup();
            }
            _arrowsNode.gameObject.SetActive(arrows);
            _framesNode.gameObject.SetActive(arrows);
            _canvas.gameObject.SetActive(visibility || fadeVisibility || arrows);
            _canvas2.gameObject.SetActive(visibility || fadeVisibility || arrows);
            Camera.gameObject.SetActive(visibility || fadeVisibility || arrows);
        }

        /// <summary>
        /// The direction is applied after the show or hide, using the same "left"/"right" strings
        /// that SetAnchor passes.
        /// </summary>
        public void SetCommissarPopupVisibily(bool visibility, bool fadeVisibility, bool arrows, string direction)
        {
            SetCommissarPopupVisibily(visibility, fadeVisibility, arrows);
            _commissar.SetDirection(direction);
        }

        /// <summary>
        /// Reset variant that hides the left and right buttons and leaves the anchor, popup text
        /// and options lock as they are; otherwise it matches SetDefaults.
        /// </summary>
        public void SetDefaultsAlt()
        {
            _fade.gameObject.SetActive(true);

            _buttonLeft.gameObject.SetActive(false);
            _buttonRight.gameObject.SetActive(false);
            _commissar.SetButtonActive(false);
            SetLeftButtonText("skip_tutorial");
            SetRightButtonText("go_tutorial");

            SetLeftButtonAction(() => SetPopupVisibily(false, false, false));
            SetRightButtonAction(() => SetPopupVisibily(false, false, false));

            // Returns arrows to the pool here and frames in the loop below; the frame cursor is
            // reset separately further down.
            ClearArrows();

            foreach (var frame in _framesCache)
            {
                frame.ForceDisableEffect();
                frame.GetComponent<TutorialFrameController>().Clear();
            }

            _commissar.DisableOnClick = false;
            _commissar.HidePopup();
            _commissar.OnClick = null;

            ClearTextPulseAlpha();

            _curFrame = -1;

            ResetDelayedAction();
        }

        /// <summary>
        /// Full reset: bottom-left anchor, both buttons shown with skip/go texts whose actions only
        /// hide the popup, pools returned, pulses stopped, text cleared, delayed action dropped and
        /// the options button unlocked.
        /// </summary>
        public void SetDefaults()
        {
            SetAnchor(true, true);

            _fade.gameObject.SetActive(true);

            _buttonLeft.gameObject.SetActive(true);
            _buttonRight.gameObject.SetActive(true);
            _commissar.SetButtonActive(true);
            SetLeftButtonText("skip_tutorial");
            SetRightButtonText("go_tutorial");

            SetLeftButtonAction(() => SetPopupVisibily(false, false, false));
            SetRightButtonAction(() => SetPopupVisibily(false, false, false));

            ClearArrows();

            foreach (var frame in _framesCache)
            {
                frame.ForceDisableEffect();
                frame.GetComponent<TutorialFrameController>().Clear();
            }

            _commissar.DisableOnClick = false;
            _commissar.HidePopup();
            _commissar.OnClick = null;

            ClearTextPulseAlpha();

            _curFrame = -1;

            SetPopupText(string.Empty);

            ResetDelayedAction();

            _optionsButtonsLocked = false;
        }

        /// <summary>
        /// Sets the same localized string on both the commissar popup and the large popup text.
        /// </summary>
        public void SetPopupText(string textId)
        {
            SetCommissarPopupText(textId);
            _text.text = Strings.Instance.GetString(textId);
        }

        public void SetCommissarPopupText(string textId)
        {
            _commissar.SetText(Strings.Instance.GetString(textId));
        }

        public void ShowEmote()
        {
            NoSingleton<GameManager>.Instance.ShowTutorialEmote("union", "test");
        }

        /// <summary>
        /// Reports whichever popup is used at this screen size.
        /// </summary>
        public bool IsActive()
        {
            if (Versions.IsSmallScreen)
            {
                return _commissar.IsEnabled;
            }
            return _popup.gameObject.activeSelf;
        }

        /// <summary>
        /// Uses the same conditions as the options-button check in Update, without the splash-scene
        /// check and the lock, and additionally requires the tutorial canvas to be active.
        /// </summary>
        public bool IsSettingsButtonActive()
        {
            return SimpleSingleton<TutorialsController>.Instance.IsTutorialActive()
                && (!UnitySingleton<GlobalHyperspaceEffect>.HasInstance() || !UnitySingleton<GlobalHyperspaceEffect>.Instance.IsPlaying())
                && _canvas.gameObject.activeSelf;
        }

        public void DeactivateLeftButton()
        {
            _buttonLeft.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides both the large right button and the commissar's button; ActivateRightButton
        /// restores only the commissar's one.
        /// </summary>
        public void DeactivateRightButton()
        {
            _buttonRight.gameObject.SetActive(false);
            _commissar.SetButtonActive(false);
        }

        public void DeactivateOptionsButton()
        {
            _optionsButtonsLocked = true;
        }

        public void ActivateRightButton()
        {
            _commissar.SetButtonActive(true);
        }

        public bool IfRightButtonActive
        {
            get
            {
                return _buttonRight.gameObject.activeSelf;
            }
        }

        public bool IfLeftButtonActive
        {
            get
            {
                return _buttonLeft.gameObject.activeSelf;
            }
        }

        public void SetLeftButtonText(string textId)
        {
            _leftText.text = Strings.Instance.GetString(textId);
        }

        /// <summary>
        /// Commissar button labels get the same string with its first letter made upper case.
        /// </summary>
        public void SetRightButtonText(string textId)
        {
            _rightText.text = Strings.Instance.GetString(textId);
            foreach(var comissarButtonText in _comissarButtonTexts)
            {
                comissarButtonText.text = SimpleSingleton<CaseTranslator>.Instance.TranslateCase(Strings.Instance.GetString(textId), CaseTranslator.Case.MakeFirstLetterUpper);
            }
        }

        public void SetLeftButtonAction(Action action)
        {
            _leftButtonAction = action;
        }

        public void SetRightButtonAction(Action action)
        {
            _rightButtonAction = action;
        }

        public void OverrideUpdate(Action action)
        {
            _overrideAction = action;
        }

        /// <summary>
        /// Runs the override action first. It then shows the options button for this screen size
        /// only outside the splash scene, while a tutorial is active, no hyperspace effect is
        /// playing and the lock is off. Last, it advances the delayed action.
        /// </summary>
        public void Update()
        {
            if (_overrideAction != null)
            {
                _overrideAction();
            }
            var button = Versions.IsSmallScreen ? _smallScreenOptionsButton: _tutorialButton;
            button.gameObject.SetActive(
                ResourceManager.Instance.GetLoadedSceneName() != "SplashScene"
                && SimpleSingleton<TutorialsController>.Instance.IsTutorialActive()
                && (!UnitySingleton<GlobalHyperspaceEffect>.HasInstance() || !UnitySingleton<GlobalHyperspaceEffect>.Instance.IsPlaying())
                && !_optionsButtonsLocked
            );
            UpdateDelayedAction();
        }

        public void LeftClick()
        {
            if (_leftButtonAction != null)
            {
                _leftButtonAction();
            }
        }

        public void RightClick()
        {
            if (_rightButtonAction != null)
            {
                _rightButtonAction();
            }
        }

        /// <summary>
        /// Ignored while any popup is open; the in-game options popup is used when a GameManager
        /// exists.
        /// </summary>
        public void OptionsClick()
        {
            if (SimpleSingleton<PopupController>.Instance.Count > 0)
            {
                return;
            }
            if (NoSingleton<GameManager>.HasInstance()) 
            {
                SimpleSingleton<PopupController>.Instance.ShowInGameOptionsPopup();
            }
            else
            {
                SimpleSingleton<PopupController>.Instance.ShowOptionsPopup();
            }
        }

        /// <summary>
        /// Force-disables every pooled arrow and clears its controller; resetting the cursor makes
        /// the next AddArrow reuse entry 0.
        /// </summary>
        public void ClearArrows()
        {
            foreach (var arrow in _arrowsCache)
            {
                arrow.ForceDisableEffect();
                arrow.GetComponent<TutorialArrowController>().Clear();
            }
            _curArrow = -1;
        }

        /// <summary>
        /// Replaces any previous timed action and restarts its timer; amount defaults to -1, which
        /// repeats without limit.
        /// </summary>
        public void SetDelayedAction(Action action, Action cancelAction, Func<bool> cancelCondition, float frequency, int amount = -1)
        {
            _delayedAction = action;
            _delayedActionCancelAction = cancelAction;
            _delayedActionCancelCondition = cancelCondition;
            _delayedActionFrequency = frequency;
            _delayedActionAmount = amount;

            _currentTimeBeforeDelayedAction = 0;
            _waitForCancelDelayedAction = false;
        }

        /// <summary>
        /// Amount 0 makes UpdateDelayedAction skip the action until SetDelayedAction is called
        /// again.
        /// </summary>
        public void ResetDelayedAction()
        {
            _delayedAction = null;
            _delayedActionCancelAction = null;
            _delayedActionCancelCondition = null;
            _delayedActionFrequency = 0f;
            _delayedActionAmount = 0;
            _currentTimeBeforeDelayedAction = 0;
            _waitForCancelDelayedAction = false;
        }

        /// <summary>
        /// Checks the cancel condition first; while it is true, the cancel action runs every frame
        /// and the timer rearms. After each run the action waits for that condition. Example:
        /// frequency 2, amount 2: after 2 s the action runs (amount 1) and waits; once the
        /// condition is true the timer restarts, and 2 s later it runs again (amount 0) and then
        /// never again.
        /// </summary>
        private void UpdateDelayedAction()
        {

            if (_delayedActionCancelCondition != null && _delayedActionCancelCondition())
            {
                _delayedActionCancelAction();

                _currentTimeBeforeDelayedAction = 0;
                _waitForCancelDelayedAction = false;

                return;
            }

            if (_waitForCancelDelayedAction)
            {
                return;
            }

            if (_delayedAction == null || _delayedActionAmount == 0)
            {
                return;
            }

            // Accumulates frame time, so the frequency is in seconds between runs, not a rate.
            _currentTimeBeforeDelayedAction += Time.deltaTime;

            if (_currentTimeBeforeDelayedAction >= _delayedActionFrequency)
            {
                _delayedAction();
                _currentTimeBeforeDelayedAction = 0;
                // Negative amounts are never decremented, so they never reach 0 and repeat
                // forever.
                if (_delayedActionAmount > 0)
                {
                    _delayedActionAmount--;
                }
                _waitForCancelDelayedAction = true;
            }
        }
    }
}
