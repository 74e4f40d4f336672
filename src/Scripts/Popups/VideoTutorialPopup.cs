/*
 * Plays a downloaded tutorial video inside a popup, sometimes after animating a card preview into
 * place. With a card, Init calls InitCard, which moves the card into position and calls LoadVideo
 * when the move tween finishes. Without a card, LoadVideo runs at once and _comissarGO is shown.
 * LoadVideo asks VideoTutorialStorage for the file; on success InitVideo creates a VideoItem,
 * wires its load, play, pause and end callbacks to the buttons, music volume and analytics, and
 * then loads it. Update keeps the scrollbar under the scaled video and in step with playback, and
 * the pointer handlers let the user drag to seek.
 */
using Assets.Scripts.Analytics;
using Assets.Scripts.Audio;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.UI.Core;
using Assets.Scripts.UI.Core.UiInfluence;
using Assets.Scripts.UI.SceneContollers.Popups;
using Assets.Scripts.Utils;
using Assets.Scripts.Video;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Popups
{
    public class VideoTutorialPopup : PopupSceneRoot
    {
        /// <summary>
        /// Seconds over which the background music fades out when playback starts and fades back in
        /// on pause, end or close.
        /// </summary>
        private const float ChangeMusicVolumeTime = 0.7f;
        private const float HideGlossaryAnimationTime = 0.3f;
        private const float MoveCardAnimationTime = 0.6f;

        [SerializeField]
        [Header("Buttons")]
        private Button _playButton;

        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private Button _pauseButton;

        [SerializeField]
        private Scrollbar _scrollbar;

        [Header("Texts")]
        [SerializeField]
        private Text _header;

        [SerializeField]
        private Text _description;

        [Header("GameObjects")]
        [SerializeField]
        private Transform _videoParent;

        [SerializeField]
        private GameObject _loadingGO;

        [SerializeField]
        private GameObject _errorInTimeOfDownloadingGO;

        [SerializeField]
        private GameObject _comissarGO;

        [SerializeField]
        private Transform _cardPosition;

        [SerializeField]
        private RectTransform _scrollbarFilling;

        private RectTransform _scrollbarRect;
        /// <summary>
        /// Cleared while the user holds the scrollbar, so Update does not overwrite the dragged
        /// value with playback progress.
        /// </summary>
        private bool _updateScrollBarAllowed = true;

        private VideoTutorialItem _tutorialItem;
        private VideoItem _videoItem;
        private GameObject _cardGO;
        /// <summary>
        /// Set on pause and cleared on the next play, so resuming does not log a second
        /// start-watching event.
        /// </summary>
        private bool _videoPaused;
        /// <summary>
        /// The scaler that InitVideo adds to the video object. Update reads its CurrentSize to
        /// place the scrollbar.
        /// </summary>
        private ObjectScalerDependOnRectTransform _videoScaler;

        public void Init(VideoTutorialItem item, GameCardPreview card)
        {
            _header.text = item.Name;
            _tutorialItem = item;
            _description.text = item.Description;
            _comissarGO.SetActive(card == null);

            _scrollbarRect = _scrollbar.GetComponent<RectTransform>();

            if (card != null)
            {
                InitCard(card);
            }
            else
            {
                LoadVideo();
            }
        }

        private void InitCard(GameCardPreview card)
        {
            // Assigning transform.parent keeps the card's world position, so only z is then forced
            // to -50 under _cardPosition before the tween moves the card to the local origin.
            card.transform.localPosition = Vector3.zero;
            card.transform.parent = _cardPosition;
            card.transform.localScale = Vector3.one * 2;
            card.transform.localPosition = new Vector3(card.transform.localPosition.x, card.transform.localPosition.y, -50f);

            foreach (var tr in card.GetComponentsInChildren<Transform>(true))
            {
                // Every child, inactive ones included, takes the video parent's layer, so the card
                // and the video share one layer.
                tr.gameObject.layer = _videoParent.gameObject.layer;
            }

            if (card.GlossaryManager != null)
            {
                card.GlossaryManager.BlockButtons(true);
                var glossaryPosition = card.GlossaryManager.transform.localPosition;
                // The glossary's buttons are blocked first. The tween is relative, so it moves the
                // glossary by -2x and it ends at -x in its parent's space (x 100 ends at -100).
                // The glossary is hidden when the tween completes.
                HOTween.To(card.GlossaryManager.transform, HideGlossaryAnimationTime, new TweenParms()
                    .Prop("localPosition", new Vector3(-glossaryPosition.x * 2, 0, 0), true)
                    .OnComplete(card.HideGlossary));
            }

            if (card.LoreManager != null)
            {
                var lorePosition = card.LoreManager.transform.localPosition;
                HOTween.To(card.LoreManager.transform, HideGlossaryAnimationTime, new TweenParms()
                    .Prop("localPosition", new Vector3(-lorePosition.x * 2, 0, 0), true)
                    .OnComplete(card.HideLore));
            }

            // LoadVideo runs only when this move completes, so the loading state appears after the
            // card arrives.
            HOTween.To(card.transform, MoveCardAnimationTime, new TweenParms()
                    .Prop("localPosition", Vector3.zero)
                    .Ease(EaseType.EaseInBack)
                    .OnComplete(LoadVideo));

            // Runs alongside the move and shrinks the card from the scale of 2 set above to 1.7
            // over the same duration.
            HOTween.To(card.transform, MoveCardAnimationTime, "localScale", Vector3.one * 1.7f, false, EaseType.EaseInExpo, 0);
        }

        private void LoadVideo()
        {
            // Hides the error object, play button and scrollbar and shows the loading object until
            // the storage reports a result.
            _errorInTimeOfDownloadingGO.SetActive(false);
            _playButton.gameObject.SetActive(false);
            _loadingGO.SetActive(true);
            _scrollbar.gameObject.SetActive(false);

            // The callback gets true when the video file is available. On false it only swaps the
            // loading object for the error object.
            UnitySingleton<VideoTutorialStorage>.Instance.GetOrDownloadVideo(_tutorialItem, result =>
            {
                if (result)
                {
                    InitVideo();
                }
                else
                {
                    _loadingGO.SetActive(false);
                    _errorInTimeOfDownloadingGO.SetActive(true);
                }
            });
        }

        protected override void RegisterUiInfluences()
        {
            base.RegisterUiInfluences();

            UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_playButton), PlayButtonClicked);
            UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_pauseButton), PauseButtonClicked);
            UserActionsBinder.OverrideUiInfluenceListener(new ButtonPressedUiInfluence(_closeButton), CloseButtonClicked);
        }

        private void InitVideo()
        {
            _videoItem = new VideoItem("file://" + UnitySingleton<VideoTutorialStorage>.Instance.GetVideoPath(_tutorialItem));
            _videoItem.Loop = false;
            _videoItem.AutoPlay = false;
            _videoItem.SetParent(_videoParent);
            _videoItem.SetPosition(Vector3.zero);
            // Base scale of 800 by 450. AddScaler then attaches a scaler bound to the video
            // parent's RectTransform.
            _videoItem.SetScale(new Vector3(800, 450, 1));

            _videoItem.AddScaler(_videoParent.GetComponent<RectTransform>());
            _videoScaler = _videoItem.GameObject.GetComponent<ObjectScalerDependOnRectTransform>();
            // инициализируем listeners.
            _videoItem.SetOnLoadAction(() =>
            {
                _playButton.gameObject.SetActive(false);
                _loadingGO.SetActive(false);
                _pauseButton.gameObject.SetActive(true);
                _scrollbar.gameObject.SetActive(true);

                if (_videoItem != null)
                {
                    _videoItem.Play();
                }

                UnitySingleton<MusicController>.Instance.SwitchOffMusicWithTime(ChangeMusicVolumeTime);
                ConcreteAnalyticsEvents.StartWatchingVideoTutorial(_tutorialItem.Id, _tutorialItem.Name, _tutorialItem.Link);
            });
            _videoItem.SetOnStartPlayAction(() =>
            {
                _playButton.gameObject.SetActive(false);
                _pauseButton.gameObject.SetActive(true);
                UnitySingleton<MusicController>.Instance.SwitchOffMusicWithTime(ChangeMusicVolumeTime);
                // A play that follows a pause counts as resuming and logs nothing. _videoPaused is
                // then cleared for the next pause.
                if (!_videoPaused)
                {
                    ConcreteAnalyticsEvents.StartWatchingVideoTutorial(_tutorialItem.Id, _tutorialItem.Name, _tutorialItem.Link);
                }

                _videoPaused = false;
            });
            _videoItem.SetOnPauseAction(() =>
            {
                _playButton.gameObject.SetActive(true);
                _pauseButton.gameObject.SetActive(false);
                UnitySingleton<MusicController>.Instance.SwitchOnMusicWithTime(ChangeMusicVolumeTime);
                _videoPaused = true;
            });
            _videoItem.SetOnEndAction(() =>
            {
                _playButton.gameObject.SetActive(true);
                _pauseButton.gameObject.SetActive(false);
                UnitySingleton<MusicController>.Instance.SwitchOnMusicWithTime(ChangeMusicVolumeTime);
                ConcreteAnalyticsEvents.EndWatchingVideoTutorial(_tutorialItem.Id, _tutorialItem.Name, _tutorialItem.Link);
            });

            _videoItem.Load();
        }

        private void Update()
        {
            if (_videoScaler != null)
            {
                // Keeps the scrollbar at the bottom edge of the video as the scaler resizes it. A
                // scaled height of 450 puts it at y -225.
                var height = _videoScaler.CurrentSize.y;
                _scrollbar.transform.localPosition = new Vector3(_scrollbar.transform.localPosition.x, -height / 2, _scrollbar.transform.localPosition.z);
            }

            if (_videoItem != null)
            {
                if (_updateScrollBarAllowed)
                {
                    _scrollbar.value = _videoItem.GetProgress();
                }

                // The filling runs 2.5% of the bar ahead of the handle and is capped at full
                // width. A 400-wide bar at value 0.5 gives 0.525 × 400 = 210.
                _scrollbarFilling.sizeDelta = new Vector2(_scrollbarRect.rect.width * Mathf.Min(_scrollbar.value + 0.025f, 1f),_scrollbarFilling.sizeDelta.y);
            }

        }

        private void PlayButtonClicked()
        {
            if (_videoItem != null)
            {
                _videoItem.Play();
            }
        }

        private void PauseButtonClicked()
        {
            Debug.Log("bbb");
            if (_videoItem != null)
            {
                _videoItem.Pause();
            }
        }

        private void CloseButtonClicked()
        {
            // Cancels any download still in progress and restores the music, even when no video
            // was played.
            UnitySingleton<VideoTutorialStorage>.Instance.CancelDownloading();
            UnitySingleton<MusicController>.Instance.SwitchOnMusicWithTime(ChangeMusicVolumeTime);
            Close();
        }

        public void OnScrollbarPointerDown()
        {
            _updateScrollBarAllowed = false;
        }

        public void OnScrollbarPointerUp()
        {
            if (_videoItem != null)
            {
                // Seeks to where the user released the handle and resumes playback before syncing
                // is turned back on.
                _videoItem.SetProgress(_scrollbar.value);
                _videoItem.Play();
            }

            _updateScrollBarAllowed = true;
        }

    }
}
