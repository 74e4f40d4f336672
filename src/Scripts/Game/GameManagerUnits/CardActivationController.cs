/*
 * Shows a short pop-in preview when a card or hero skill is activated, using one card preview and
 * one module preview that Init creates once and every later call reuses. OnCardActivation stops
 * any running animation, places the preview under PreviewAnchor (or at a fixed fallback position),
 * then plays a HOTween sequence: grow, hold, shrink back, hide. Card sequences are stored in
 * _currentSequence, which IsPlaying, IsCyphersAllowed, UpdateUnit and
 * RemoveCardActivationAnimation read or kill. Hero skill sequences are stored on the module
 * preview itself. Init must run before any other member, because all of them dereference the two
 * preview instances.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Tutorial;
using Assets.Scripts.UI.Core.Stacking;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.Game.GameManagerUnits
{
    public class CardActivationController : MonoBehaviour, IGameManagerUnit
    {
        public GameManager GameManager { get; private set; }

        /// <summary>
        /// Optional anchor. When it is null, both previews stay under their original parent at the
        /// local position (500, 320, 1500).
        /// </summary>
        [SerializeField] private RectTransform PreviewAnchor;


        /// <summary>
        /// Created once in Init and reused for every card activation, so a new activation always
        /// takes over the previous one's object.
        /// </summary>
        private GameCardPreview _cardActivationObject;
        private ModuleInfo _moduleActivationObject;
        private Tweener _currentTweener;
        /// <summary>
        /// Holds only card preview sequences. A hero skill sequence goes to
        /// _moduleActivationObject.CurrentSequence instead, so it does not affect IsPlaying or
        /// IsCyphersAllowed.
        /// </summary>
        private Sequence _currentSequence;

        private IStackableUiElement _stackableUiElement;

        public IGameManagerUnit Init(GameManager manager)
        {
            GameManager = manager;
            _stackableUiElement = GameManager.StackableUiElement;

            // Each prefab is loaded from Resources and cloned once. The scale of (0, 0, 1) keeps
            // the clone invisible until an activation scales it up.
            _cardActivationObject = (Instantiate(Resources.Load("CardsAndUnits/CardPrefab")) as GameObject).GetComponent<GameCardPreview>();

            _cardActivationObject.ConvertToPreview();
            _cardActivationObject.transform.localScale = new Vector3(0f, 0f, 1f);

            _moduleActivationObject = (Instantiate(Resources.Load("ModulesPrefab")) as GameObject).GetComponent<ModuleInfo>();
            _moduleActivationObject.ConvertToPreview();
            _moduleActivationObject.transform.localScale = new Vector3(0f, 0f, 1f);
            return this;
        }

        public void UpdateUnit()
        {
            // When another stacked UI element covers this one, the card sequence is killed without
            // running its completion callback, and both previews are hidden directly.
            if (!_stackableUiElement.IsOnTop)
            {
                if (_currentSequence != null)
                {
                    _currentSequence.Kill();
                    _currentSequence = null;
                }

                _cardActivationObject.gameObject.SetActive(false);
                _moduleActivationObject.gameObject.SetActive(false);
            }
        }

        public bool IsPlaying()
        {
            // This is true only between the start of a card sequence and its end. Killed sequences
            // are set to null, so after a kill this returns false.
            return _currentSequence != null && !_currentSequence.isComplete;
        }

        public bool IsCyphersAllowed()
        {
            // Allowed once half of the card sequence has elapsed. For example, outside the
            // tutorial the duration is 0.2 + 3 + 0.2 = 3.4 s, so this turns true at 1.7 s. In the
            // tutorial the duration is 4.4 s, so it turns true at 2.2 s.
            return _currentSequence == null || _currentSequence.elapsed / _currentSequence.duration >= 0.5f;
        }

        public void OnCardActivation(BaseResponse cardResponse)
        {
            Data.Card cardResponseAsCard = cardResponse as Data.Card;
            HeroSkill cardResopnseAsHeroSkill = cardResponse as HeroSkill;
            bool isCard = cardResponseAsCard == null && cardResopnseAsHeroSkill == null;

            // The old sequence is killed before the preview is reused, so two sequences never
            // tween the same transform's scale at once.
            if (_currentSequence != null)
            {
                _currentSequence.Kill();
                _currentSequence = null;
            }

            _cardActivationObject.transform.localPosition = new Vector3( 500f, 320f, 1500f );

            if (PreviewAnchor != null)
            {
                _cardActivationObject.transform.parent = PreviewAnchor.transform;
                _cardActivationObject.transform.localPosition = new Vector3(0, 0, 0);
            }
            
            // The scale is reset to 0.01 here. The closing tween built below reads localScale at
            // build time, so each preview grows from 0.01 and shrinks back to 0.01.
            _cardActivationObject.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );

            // The module preview has its own running sequence. It is killed for the same reason as
            // the card sequence, before that object is repositioned.
            if (_moduleActivationObject.CurrentSequence != null)
            {
                _moduleActivationObject.CurrentSequence.Kill();
                _moduleActivationObject.CurrentSequence = null;
            }

            _moduleActivationObject.transform.localPosition = new Vector3( 500f, 320f, 1500f );

            if (PreviewAnchor != null)
            {
                // Anchor placement changes only during tutorial games. Afterwards the anchor keeps
                // whatever position it last had.
                if (!MainMenuManager.Instance.TutorialGamesFinished)
                {
                    // Every tutorial condition must hold for the preview to go to 75% of the
                    // width. Otherwise it goes to 20%, and the anchored offset is zeroed in both
                    // cases.
                    if (TutorialPopup.HasInstance() && TutorialPopup.Instance.Commissar != null && TutorialPopup.Instance.Commissar.IsEnabled && TutorialPopup.Instance.Commissar.CurrentDirection && !TutorialPopup.Instance.AreAnyFramesOnRightSide())
                    {
                        PreviewAnchor.anchorMin = new Vector2(0.75f, 0.5f);
                        PreviewAnchor.anchorMax = new Vector2(0.75f, 0.5f);
                        PreviewAnchor.anchoredPosition = new Vector2(0, 0);
                    }
                    else
                    {
                        PreviewAnchor.anchorMin = new Vector2(0.2f, 0.5f);
                        PreviewAnchor.anchorMax = new Vector2(0.2f, 0.5f);
                        PreviewAnchor.anchoredPosition = new Vector2(0, 0);
                    }
                }

                _moduleActivationObject.transform.parent = PreviewAnchor.transform;
                _moduleActivationObject.transform.localPosition = new Vector3(0, 0, 0);
            }
            
            _moduleActivationObject.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );

            // The hold time between grow and shrink is 3 s, or 4 s during tutorial games, which
            // lengthens every sequence built below.
            float timeToWait = 3;
            if (!MainMenuManager.Instance.TutorialGamesFinished)
            {
                timeToWait = 4;
            }

            if (isCard)
            {
                _cardActivationObject.gameObject.SetActive( true );
                _cardActivationObject.InitCard( cardResponseAsCard );

                Sequence sequence = new Sequence();

                sequence.Append(
                    HOTween.To(_cardActivationObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0.9f, 0.9f, 0.9f))));

                sequence.AppendInterval(timeToWait);

                // The target passed here is the current scale of 0.01 set above, not 0.9. The
                // OnComplete callback hides the preview only if the sequence runs to its end, not
                // when it is killed.
                sequence.Append(HOTween.To(_cardActivationObject.transform, 0.2f,
                        new TweenParms().Prop("localScale", _cardActivationObject.transform.localScale).OnComplete(
                            () => 
                            {
                                _cardActivationObject.gameObject.SetActive( false );
                                _currentTweener = null;
                            })));
                sequence.Play();
                _currentSequence = sequence;
            }
            else
            {
                // For a Card response, the first hand entry with the same Id is removed from the
                // shared "cardsonhands" request and the hand is redrawn. The break ensures that
                // only one copy is removed, even when ids repeat. When no entry matches, the hand
                // is left unchanged.
                if (cardResponseAsCard != null)
                {
                    Hand hand = (Hand) SimpleSingleton<GlobalManager>.Instance.Requests["cardsonhands"];
                    for (int i = 0; i < hand.CardsList.Count; i++)
                    {
                        if (hand.CardsList[i].Id == cardResponseAsCard.Id)
                        {
                            hand.CardsList.RemoveAt( i );
                            GameManager.ShowHand( false, false );
                            break;
                        }
                    }

                    // The local alias is what the completion lambda captures. It refers to the
                    // same reused preview object as _cardActivationObject.
                    GameCardPreview tempCardObject = _cardActivationObject;


                    tempCardObject.gameObject.SetActive( true );
                    tempCardObject.InitCard(cardResponseAsCard);

                    Sequence sequence = new Sequence();

                    sequence.Append(
                        HOTween.To(tempCardObject.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0.9f, 0.9f, 0.9f))));

                    sequence.AppendInterval(timeToWait);

                    sequence.Append(HOTween.To(tempCardObject.transform, 0.2f,
                            new TweenParms().Prop("localScale", tempCardObject.transform.localScale).OnComplete(
                                () => 
                                {
                                    tempCardObject.gameObject.SetActive( false );
                                    _currentTweener = null;
                                })));
                    sequence.Play();
                    _currentSequence = sequence;
                }
                else if (cardResopnseAsHeroSkill != null)
                {
                    _moduleActivationObject.gameObject.SetActive( true );
                    _moduleActivationObject.UpdateModuleInfo( cardResopnseAsHeroSkill );

                    Sequence sequence = new Sequence();

                    // Hero skills grow to 1.8 on x and y, keeping z at 1, whereas card previews
                    // use 0.9 on all axes. Otherwise the timing matches the card sequence.
                    sequence.Append(
                        HOTween.To(_moduleActivationObject.transform, 0.2f,
                            new TweenParms().Prop("localScale", new Vector3(1.8f, 1.8f, 1f))));

                    sequence.AppendInterval(timeToWait);

                    sequence.Append(HOTween.To(_moduleActivationObject.transform, 0.2f,
                            new TweenParms().Prop("localScale", _moduleActivationObject.transform.localScale).OnComplete(
                                () => 
                                {
                                    _moduleActivationObject.gameObject.SetActive( false );
                                    _moduleActivationObject.CurrentTweener = null;
                                })));
                    sequence.Play();
                    // Stored on the module preview, so the next activation can kill it in the
                    // block above.
                    _moduleActivationObject.CurrentSequence = sequence;
                }
            }
        }

        /// <summary>
        /// Hides the card preview at once and kills its sequence. The completion callback then
        /// never runs, which is why the preview is deactivated here first. The module preview is
        /// not touched.
        /// </summary>
        public void RemoveCardActivationAnimation()
        {
            var tempCardObject = _cardActivationObject;
            tempCardObject.gameObject.SetActive(false);

            if (_currentSequence != null)
            {
                _currentSequence.Kill();
                _currentSequence = null;
            }
        }
    }
}
