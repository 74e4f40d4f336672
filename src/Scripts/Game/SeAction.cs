using Assets.Scripts.Analytics;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Класс ответа цели действия/способности
    /// </summary>
    public class SeAction : BaseResponse
    {
        private string _from;

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            // Missing fields set _from and _type to null instead of leaving earlier values.
            json.GetField(ref _from, TYPE_KEY_TARGET_FROM, (s) => _from = null);
            json.GetField(ref _type, TYPE_KEY_TYPE, (s) => _type = null);
            return this;
        }

        /// <summary>
        /// Creates the instance of Response Action instance.
        /// </summary>
        /// <returns>new Response Action instance.</returns>
        public override IResponse CreateInstance()
        {
            return new SeAction();
        }

        /// <summary>
        /// Возвращает время 
        /// </summary>
        /// <returns>0.1 sec</returns>
        public override float GetTime()
        {
            return 0.1f;
        }

        /// <summary>
        /// Base Response Action method. Used to perfom action
        /// </summary>
        public override void Perfom()
        {
            //FX: activate unit's permanent effect/minion ability activation.
            GameObject activatedGO = GameManager.Instance.GetGameObjectByTargetID(_from);
            if (activatedGO != null)
            {
                BaseGameUnit activatedGoScript = activatedGO.GetComponent<BaseGameUnit>();
                if (activatedGoScript && activatedGoScript.Effects != null)
                {
                    // Plays the "perm_trig" permanent effect with default skeleton info and a zero
                    // value.
                    activatedGoScript.Effects.ActivatePermanentUnitEffect("perm_trig", 
                                                                            new Assets.Scripts.Effects.EffectSkeletonInfo(), 
                                                                            0, 
                                                                            false);
                }
            }

            //Statistics: minion ability trigger
            MatchStatistics.Instance.IncreaseMinionAbilityTriggersCounter(_from);

            //Sound
            if (GameManager.Instance.IsFriendly(_from))
                UnitySingleton<AudioStorage>.Instance.PlayCardActionSound(GameManager.Instance.GetStringIdByTargetId(_from), "effect");
        }
    }
}
