/*
 * Parses two board coordinates, the slot giving up control and the slot taking it, each through
 * the request table's "coordinates" entry. When performed, it passes the action to
 * GameManager.OnUnitChangeControl. GetTime returns 0.2 × TimeScaler, the same as weapon equipping.
 */
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
    /// <summary>
    /// Control of a unit (or, with a negative position, of a hero's weapon) passes from one board
    /// slot to another.
    /// </summary>
    public class AdjustUnitContolAction : GameAction
    {
        private Point _targetFrom;
        private Point _targetTo;

        public AdjustUnitContolAction()
        {
        }

        public Point TargetFrom
        {
            get { return _targetFrom; }
        }

        public Point TargetTo
        {
            get { return _targetTo; }
        }

        public override IResponse Init(JSONObject json)
        {
            base.Init(json);
            _targetFrom = (Point)GlobalManager.Instance.Requests["coordinates"].Create(json[TYPE_KEY_TARGET_FROM], false);
            _targetTo = (Point)GlobalManager.Instance.Requests["coordinates"].Create(json[TYPE_KEY_TARGET_TO], false);
            return this;
        }

        public override IResponse CreateInstance()
        {
            return new AdjustUnitContolAction();
        }

        public override void Perfom()
        {
            GameManager.Instance.OnUnitChangeControl(this);
        }

        public override float GetTime()
        {
            return 0.2f * GameManager.Instance.TimeScaler;
        }

        public override string GetDescription()
        {
            // The text depends on Point's ToString; if Point does not override it, the log shows
            // the type name instead of the coordinates.
            return "control moved from " + _targetFrom + " to " + _targetTo;
        }
    }
}
