/*
 * Tutorial command that adds an arrow pointing at a game object. Init reads a direction, source
 * and target ids, a hide-on-click flag and a two-value offset. Perfom attaches a new arrow from
 * TutorialPopup to the source object. Nothing is shown if the source id finds no object.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game.Interfaces;
using Assets.Scripts.Game.Tutorial;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Assets.Scripts.Game.Data.Tutorials
{
	public class HighlightArrow : BaseResponse
	{
		private string _direction;
		private string _from;
		private string _to;
		private Vector3 _offset;
		private bool _hideOnClick;

		public HighlightArrow()
		{
		}

		public override IResponse Init(JSONObject json)
		{
			json.GetField(ref _direction, TYPE_KEY_DIRECTION, s => _direction = null);
			json.GetField(ref _from, TYPE_KEY_TARGET_FROM, s => _from = null);
			json.GetField(ref _to, TYPE_KEY_TARGET_TO, s => _to = null);
			// Hiding on click defaults to true.
			json.GetField(ref _hideOnClick, TYPE_KEY_HIDE_ON_CLICK, s => _hideOnClick = true);
			// Only x and y are read, so z stays 0.
			_offset = new Vector3(json[TYPE_KEY_OFFSET][0].f, json[TYPE_KEY_OFFSET][1].f);
			json.GetField(ref _type, TYPE_KEY_TYPE, s => _type = null);

			return this;
		}

		public override IResponse CreateInstance()
		{
			return new HighlightArrow();
		}

		public override void Perfom()
		{
			var gameObjFrom = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(_from);
			if (gameObjFrom == null)
			{
				return;
			}
			var arrow = UnitySingleton<TutorialPopup>.Instance.AddArrow();
			arrow.SetDirection(_direction);
			arrow.DisableOnClick = _hideOnClick;
			arrow.FollowGameObject = gameObjFrom;
			if (gameObjFrom.GetComponent<GameCompositeCard>() != null)
			{
				// For a composite card, the arrow follows the card's current model instead of the
				// outer object.
				arrow.FollowGameObject = gameObjFrom.GetComponent<GameCompositeCard>().Card.CardModelCurrent;
			}
			// The position is recomputed on every call, so the arrow follows the source as it
			// moves, shifted by the offset.
			arrow.GetComponent<TutorialArrowController>().GetPosition = () => gameObjFrom.transform.position + _offset;
			var check = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(_to);
		}
	}
}
