using System.Collections.Generic;

namespace Assets.Scripts.Effects
{
	/// <summary>
	/// Parameters for an effect being created, keyed by the tag of the entity component that
	/// takes them ("initiator", "target", "damage_trigger", ...).
	/// </summary>
	public class EffectSkeletonInfo
	{
		private readonly Dictionary<string, EffectParamContainer> _entityObjects = new Dictionary<string, EffectParamContainer>();

		public Dictionary<string, EffectParamContainer> EntityObjects
		{
			get { return _entityObjects; }
		}

		/// <summary>
		/// Overwrites an existing tag and returns this, so calls can be chained.
		/// </summary>
		public EffectSkeletonInfo AddParam(string tag, EffectParamContainer param)
		{
			_entityObjects[tag] = param;
			return this;
		}
	}
}
