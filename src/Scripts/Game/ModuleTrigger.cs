/*
 * A response that plays a permanent effect on the board unit named as its source. Init reads the
 * source id, the type and any target ids from JSON. Perfom looks up the object for _from and, when
 * it has a BaseGameUnit with effects, activates the AnimId effect. GetTime reports a fixed 0.1
 * seconds.
 */
using System.Collections.Generic;
using Assets.Scripts.Common;
using Assets.Scripts.Effects;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.Interfaces;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class ModuleTrigger : BaseResponse
	{
		public override IResponse CreateInstance()
		{
			return new ModuleTrigger();
		}

		public override float GetTime()
		{
			return 0.1f;
		}

		public override void Perfom()
		{
			GameObject gameObject = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(this._from);
			if (gameObject != null)
			{
				BaseGameUnit baseGameUnit = gameObject.GetComponent<BaseGameUnit>();
				if (baseGameUnit && baseGameUnit.Effects != null)
				{
					baseGameUnit.Effects.ActivatePermanentUnitEffect(this.AnimId, new EffectSkeletonInfo(), 0f, false);
				}
			}
		}

		public override IResponse Init(JSONObject json)
		{
			base.Init(json);
			// Each failure callback sets its field to null instead of leaving an earlier value in
			// place.
			json.GetField(ref this._from, "from", delegate(string s)
			{
				this._from = null;
			});
			json.GetField(ref this._type, "type", delegate(string s)
			{
				this._type = null;
			});
			if (json.HasField("targets"))
			{
				JSONObject jsonobject = json["targets"];
				// Each entry's str is appended; the list is never cleared, so calling Init again
				// on the same instance keeps the earlier targets.
				for (int i = 0; i < jsonobject.Count; i++)
				{
					this._targets.Add(jsonobject[i].str);
				}
			}
			return this;
		}

		private string _from;

		private List<string> _targets = new List<string>();
	}
}
