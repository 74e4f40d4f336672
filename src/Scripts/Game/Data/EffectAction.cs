/*
 * Carries an effect event with its initiator and a list of target ids; Init appends each string of
 * the targets array, and Perfom hands the action to the game manager's effect handler.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;

namespace Assets.Scripts.Game.Data
{
	public class EffectAction : GameAction
	{
		public List<string> Targets
		{
			get { return _targets; }
			set { _targets = value; }
		}

		private string _initiator;
		private List<string> _targets = new List<string>();
		
		public string Initiator
		{
			get { return _initiator; }
		}

		public override IResponse Init(JSONObject json)
		{
			base.Init(json);

			JSONObject jsonTargets = json[TYPE_KEY_TARGETS];

			// build targets
			for (var i = 0; i < jsonTargets.Count; i++)
			{
				// Targets are appended to the existing list in the order they have in the message.
				_targets.Add(jsonTargets[i].str);
			}

			json.GetField(ref _initiator, TYPE_KEY_TARGET_FROM, s => _initiator = null);
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			return this;
		}


		public override IResponse CreateInstance()
		{
			return new EffectAction();
		}


		/// <summary>
		/// Perfoming root game action for effect.
		/// </summary>
		public override void Perfom()
		{
			GameManager.Instance.OnEffect(this);
		}

		public override string GetDescription()
		{
			return "card effect";
		}

	}
}
