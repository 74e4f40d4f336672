using UnityEngine;

namespace Assets.Scripts.Effects
{
	/// <summary>
	/// Part of an effect that stays on the board object passed under its tag, e.g. the
	/// initiator or the target of an attack.
	/// </summary>
	public class GameObjectEntityInfo : BaseEntityInfo
	{
		public string EntityTag = "target";

		private GameObject _entity;

		public override string Tag
		{
			get { return EntityTag; }
		}

		public GameObject Entity
		{
			get { return _entity; }
		}

		public override void InitWithParam(EffectParamContainer param)
		{
			_entity = param.AsObject as GameObject;
			FollowEntity();
		}

		private void LateUpdate()
		{
			FollowEntity();
		}

		/// <summary>
		/// Takes the entity's x and y and keeps its own depth, so the effect stays drawn in front.
		/// </summary>
		private void FollowEntity()
		{
			if (_entity == null)
			{
				return;
			}
			var position = _entity.transform.position;
			transform.position = new Vector3(position.x, position.y, transform.position.z);
		}
	}
}
