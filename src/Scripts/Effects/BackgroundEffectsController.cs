/*
 * Plays background effects through the GameUnitEffects component on the same GameObject.
 * PlayEffect starts a permanent effect by id with an empty skeleton info. The inspector fields
 * testid, trigger and delay let an effect be fired by hand from Update.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Effects
{
    public class BackgroundEffectsController : UnitySingleton<BackgroundEffectsController>
    {
        private GameUnitEffects _effectsController;

        public string testid;
        public bool trigger;
        public float delay;

        protected override void LateAwake()
        {
            base.LateAwake();
            // Needs a GameUnitEffects on this GameObject; without one, both play paths fail.
            _effectsController = gameObject.GetComponent<GameUnitEffects>();
        }

        public void Update()
        {
            if (trigger)
            {
                // Cleared at once so the test effect fires only once per tick of the checkbox.
                trigger = false;
                _effectsController.ActivatePermanentUnitEffect(testid, new EffectSkeletonInfo(), delay, false);
            }
        }

        public void PlayEffect(string effectId, float delay)
        {
            _effectsController.ActivatePermanentUnitEffect(effectId, new EffectSkeletonInfo(), delay, false);
        }
    }
}
