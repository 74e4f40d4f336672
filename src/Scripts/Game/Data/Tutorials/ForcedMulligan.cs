/*
 * Tutorial message that fixes which cards the start hand keeps. Init collects the numeric entries
 * of the cards array, and Perfom passes that list to GameManager.SetFixedStartHand.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Game.Data.Tutorials
{
	public class ForcedMulligan : BaseResponse
	{
		public  ForcedMulligan() {}

		public override Game.Interfaces.IResponse Init(JSONObject json)
		{
			if (json.HasField(TYPE_KEY_CARDS))
			{
				var cardsJson = json[TYPE_KEY_CARDS];
				for (var i = 0; i < cardsJson.Count; i++)
				{
					// Numbers are truncated to int. The list is not cleared here, so a second Init
					// on the same instance appends to it.
					_choices.Add((int)cardsJson[i].n);
				}
			}

			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			return this;
		}

		public override Game.Interfaces.IResponse CreateInstance()
		{
			return new ForcedMulligan();
		}

		public override void Perfom()
		{
			NoSingleton<GameManager>.Instance.SetFixedStartHand(_choices);
		}

		private readonly List<int> _choices = new List<int>();
	}
}
