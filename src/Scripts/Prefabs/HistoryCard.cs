/*
 * Init builds the view of one logged object under this transform. The subject's runtime type picks
 * a prefab, which becomes a child filled with the subject and, where the view shows health, with
 * the health the log recorded. A damage marker is then added as a further child when the log
 * records damage. Every child is reset to the local origin, so they overlap.
 */
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Data;
using Assets.Scripts.Game.History;
using UnityEngine;

namespace Assets.Scripts.Prefabs
{
	/// <summary>
	/// One object in a move's history popup: the card, unit, commander or module the move was
	/// about, with the values it had after the move and the damage it took.
	/// </summary>
	public class HistoryCard : MonoBehaviour
	{
		public const string HERO_PREFAB_PATH = "HistoryHeroUnit";
		public const string DAMAGE_PREFAB_PATH = "Enemy_point_mobile";

		public void Init(ObjLog action, HistoryElement historyElement)
		{
			if (action == null || action.Subject == null)
			{
				return;
			}

			var subject = action.Subject;
			// The type tests run in order and stop at the first match. A subject of none of these
			// types gets no view, though its damage marker is still added.
			if (subject is HeroUnit)
			{
				var hero = AddChild(Resources.Load<GameObject>(HERO_PREFAB_PATH));
				var heroUnit = hero.GetComponent<HistoryHeroUnit>();
				heroUnit.HeroUnit = subject as HeroUnit;
				heroUnit.Health.text = action.Health.ToString();
			}
			else if (subject is Unit)
			{
				var unitObject = AddChild(PrefabUtils.LoadCardPrefab());
				var compositeCard = unitObject.GetComponent<GameCompositeCard>();
				var unit = subject as Unit;
				// Without a GameManager the unit is shown as not friendly.
				var isFriendly = NoSingleton<GameManager>.HasInstance() && NoSingleton<GameManager>.Instance.IsFriendly(unit.Id);
				compositeCard.UpdateGameUnit(unit, isFriendly);
				compositeCard.Unit.EffectsEnabled = false;
				// Set after the card has been filled from the unit, so the card shows the health
				// the log recorded.
				compositeCard.Unit.Hp = action.Health;
			}
			else if (subject is Card)
			{
				var cardObject = AddChild(PrefabUtils.LoadCardPrefab());
				var compositeCard = cardObject.GetComponent<GameCompositeCard>();
				compositeCard.Card.ActiveEffectBlocker = true;
				compositeCard.UpdateGameCard(subject as Card);
			}
			else if (subject is HeroSkill)
			{
				var moduleObject = AddChild(PrefabUtils.LoadModulePrefab());
				moduleObject.GetComponent<ModuleInfo>().UpdateModuleInfo(subject as HeroSkill);
			}

			if (action.ActualDamage > 0)
			{
				var damage = AddChild(Resources.Load<GameObject>(DAMAGE_PREFAB_PATH));
				damage.transform.localPosition = new Vector3(0, 0, -10);
				damage.GetComponent<BoomEffect>().InitWithValue(action.ActualDamage);
			}
		}

		private GameObject AddChild(GameObject prefab)
		{
			var child = (GameObject)Instantiate(prefab);
			// With worldPositionStays false the prefab's local transform is kept relative to this
			// object, and the position is then reset to zero.
			child.transform.SetParent(transform, false);
			child.transform.localPosition = Vector3.zero;
			return child;
		}
	}
}
