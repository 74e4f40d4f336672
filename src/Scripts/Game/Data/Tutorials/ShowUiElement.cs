/*
 * Reads a tutorial step that plays an effect on an object found by uid. Perfom handles only the
 * show_module effect, which runs the show effect of the GameAbility on the target.
 */
using Assets.Scripts.Configs;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using P31RestKit;
using UnityEngine;

namespace Assets.Scripts.Game.Data.Tutorials
{
    /// <summary>
    /// Показать объект интерфейса.
    /// </summary>
    /// <remarks>
    /// Показывает объект ui интерфейса.
    /// </remarks>
    public class ShowUiElement : BaseResponse
    {
        private string _uid;
        private string _effectId;

        #region Implementation of IResponse

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _uid, "uid", s => _uid = null);
            json.GetField(ref _effectId, TYPE_KEY_EFFECT_ID, s => _effectId = null);
            json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

            return this;
        }

        public override IResponse CreateInstance()
        {
            return new ShowUiElement();
        }

        public override void Perfom()
        {
            var target = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(_uid);

            // Any other effect id leaves the target untouched.
            if ("show_module" == _effectId)
				target.GetComponent<GameAbility>().ShowGameAbilityEffect();
        }
        #endregion
    }
}
