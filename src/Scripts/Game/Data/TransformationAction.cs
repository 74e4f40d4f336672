/*
 * Game action reporting that a target was transformed into a new unit. Init reads the target id
 * and builds the unit through the factory registered under the unit key. Perfom then hands the
 * whole action to GameManager.OnTransformation.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Game.Data
{
	public class TransformationAction : GameAction
	{
		public TransformationAction() { }

		public string Target
		{
			get { return _target; }
		}
		public Unit Unit
		{
			get { return _unit; }
		}
		public override IResponse Init(JSONObject json)
		{
			// Base parsing runs first, so the shared GameAction fields are set before the
			// transformation-specific ones.
			base.Init(json);

			_target = json["target"].str;
			var unitJson = json[TYPE_KEY_UNIT];
			_unit = (Unit)GlobalManager.Instance.Requests[TYPE_KEY_UNIT].Create(unitJson);
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			return this;
		}
		public override IResponse CreateInstance()
		{
			return new TransformationAction();
		}
		public override void Perfom()
		{
			NoSingleton<GameManager>.Instance.OnTransformation(this);
		}
		public override string GetDescription()
		{
			// The Unit part uses the unit's string form.
			return Target + " has been transformed to " + Unit;
		}

		private Unit _unit;
		private string _target;
	}
}
