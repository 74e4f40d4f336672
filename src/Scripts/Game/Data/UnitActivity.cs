/*
 * Carries an enemy unit's activity as a from id and a to id read from JSON. When performed, it
 * passes both ids to the game's arrow controller through OnEnemyUnitActivity.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    public class UnitActivity : BaseResponse
    {
        private string _from;
        private string _to;

        public override IResponse Init(JSONObject json)
        {
            json.GetField(ref _from, TYPE_KEY_TARGET_FROM, delegate(string s) { _from = null; });
            json.GetField(ref _to, TYPE_KEY_TARGET_TO, delegate(string s) { _to = null; });
            json.GetField(ref _type, TYPE_KEY_TYPE, delegate(string s) { _type = null; });
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new UnitActivity();
        }

        /// <summary>
        /// Builds an instance without JSON, with type "unitactivity" and both ids null, so
        /// performing it passes two nulls to the arrow controller.
        /// </summary>
        public static UnitActivity CreateEmpty()
        {
            var tmp = new UnitActivity();
            tmp._type = "unitactivity";
            tmp._from = null;
            tmp._to = null;
            return tmp;
        }

        public override void Perfom()
        {
            NoSingleton<GameManager>.Instance.GameArrowController.OnEnemyUnitActivity(_from, _to);
        }
    }
}
