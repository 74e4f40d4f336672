/*
 * Shows a salvage popup with the combined totals of a current and a bonus reward collection, then
 * plays the queued entries of the UserStateModificationItemsStorage singleton one at a time. For
 * each entry a coroutine finds the child object named by the entry and initializes its
 * modification controller. It then plays the entry's enabled animation, waits for a touch or
 * Return, and plays its disabled animation. The coroutine runs on the HelperCoroutine singleton
 * rather than on this object, so OnDestruct stops it and drains any remaining entries; the popup
 * destroys itself once the queue is empty.
 */
namespace Assets.Scripts.Popups
{
    using System.Collections;
    using Assets.Scripts.Engine;
    using Assets.Scripts.Engine.InputHandlers;
    using Assets.Scripts.Game.Touches;
    using Assets.Scripts.Game.UserStateModification;
    using Assets.Scripts.Helpers;
    using Assets.Scripts.Log;
    using Assets.Scripts.UI.SceneContollers.Popups;

    using UnityEngine;
    using UnityEngine.UI;

    public class SalvagePopupController : PopupSceneRoot
    {
        public Text ScrapText;

        public Text FleetsText;

        public Text CardsText;

        public Text CreditsText;

        public Animator Animator;

        /// <summary>
        /// Reset to false before each entry's wait and set by OnSingleTouch; a touch during the
        /// fixed 1.4-second delay is kept, so that entry advances as soon as the delay ends.
        /// </summary>
        private bool _canSkip;

        private Coroutine _mainCoroutine;

        public RewardCollection CurrentRewards { get; private set; }

        public RewardCollection BonusRewards { get; private set; }

        protected override void OnConstruct()
        {
            base.OnConstruct();
        }

        /// <summary>
        /// Null collections become empty ones so the sums need no null checks; e.g. 3 current
        /// fleets and 2 bonus fleets show as "+ 5". When neither collection has rewards, the texts
        /// keep their existing content.
        /// </summary>
        public void Init(RewardCollection currentRewardCollection, RewardCollection bonusRewardCollection)
        {
            this.BonusRewards = bonusRewardCollection;
            if (this.BonusRewards == null)
            {
                this.BonusRewards = new RewardCollection();
            }

            this.CurrentRewards = currentRewardCollection;
            if (this.CurrentRewards == null)
            {
                this.CurrentRewards = new RewardCollection();
            }

            if (this.CurrentRewards.AnyRewards() || this.BonusRewards.AnyRewards())
            {
                this.FleetsText.text = "+ " + (this.CurrentRewards.GetFleetsReward() + this.BonusRewards.GetFleetsReward());
                this.CreditsText.text = "+ " + (this.CurrentRewards.GetCreditsReward() + this.BonusRewards.GetCreditsReward());
                this.ScrapText.text = "+ " + (this.CurrentRewards.GetScrapReward() + this.BonusRewards.GetScrapReward());
                this.CardsText.text = "+ " + (this.CurrentRewards.GetCardsCount() + this.BonusRewards.GetCardsCount());
            }
            
            this._mainCoroutine = UnitySingleton<HelperCoroutine>.Instance.StartCoroutine(this.InfoCoroutine());
        }

        /// <summary>
        /// Empties the shared queue, so entries not yet shown are discarded together with the
        /// popup.
        /// </summary>
        protected override void OnDestruct()
        {
            UnitySingleton<HelperCoroutine>.Instance.StopCoroutine(this._mainCoroutine);

            while (UnitySingleton<UserStateModificationItemsStorage>.Instance.HasItems())
            {
                UnitySingleton<UserStateModificationItemsStorage>.Instance.ClearNextItem();
            }
        }

        protected override void RegisterUiInfluences()
        {
            base.RegisterUiInfluences();

            this.UserActionsBinder.TouchController.AddListener(
                ScTouchType.SingleTouch, 
                this.OnSingleTouch);

            // Return goes to the same handler with a null touch, so keyboard and touch advance
            // entries alike.
            this.UserActionsBinder.OverrideKeyListener(KeyCode.Return, ActionTypes.Down, () => this.OnSingleTouch(null));
        }

        private IEnumerator InfoCoroutine()
        {
            // The first entry is read one frame after Init starts the coroutine.
            yield return null;

            while (UnitySingleton<UserStateModificationItemsStorage>.Instance.HasItems())
            {
                // Each entry leaves the queue before it is checked, so entries without a matching
                // child or controller are dropped; only a missing child is logged.
                var item = UnitySingleton<UserStateModificationItemsStorage>.Instance.GetNextItem();
                UnitySingleton<UserStateModificationItemsStorage>.Instance.ClearNextItem();

                var tr = this.transform.FindChild(item.VisualGameObjectName);
                if (tr != null)
                {
                    var visualGO = tr.gameObject;
                    if (visualGO != null)
                    {
                        var visualGOController = visualGO.GetComponent<BaseGameObjectModificationController>();
                        if (visualGOController != null)
                        {
                            visualGOController.Init(item);
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    ScLogger.E(item.VisualGameObjectName);
                    continue;
                }

                this._canSkip = false;

                this.Animator.CrossFade(item.EnabledAnimationStateName, 0f);
                yield return new WaitForSeconds(1.4f);

                while (!this._canSkip)
                {
                    yield return null;
                }

                this.Animator.CrossFade(item.DisabledAnimationStateName, 0f);
                yield return new WaitForSeconds(1f);
            }

            // Reached once the queue is empty; each shown entry takes at least 2.4 seconds plus
            // the wait for input.
            DestroyImmediate(this.gameObject);
        }

        private void OnSingleTouch(TouchItem touchItem)
        {
            this._canSkip = true;
        }
    }
}
