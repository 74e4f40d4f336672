/*
 * Floating damage number that attaches to a board object, shows the damage negated, drifts for
 * three seconds with a linear HOTween tween and then destroys itself. The InitEffect overloads
 * differ in how the target is found (by side and position, or by ID) and where the text starts.
 * The two-argument ID overload picks the layout from the target's unit type and forwards to the
 * four-argument one. Each tween passes this GameObject as its callback parameter, which the
 * completion handler casts back and destroys.
 */
using Assets.Scripts.Game.Data;
using Assets.Scripts.Engine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Assets.Scripts.Game.Effects
{
	public class DamageEffect : MonoBehaviour
	{
		public tk2dTextMesh TextMesh;

		private void Start()
		{
			
		}

		private void Update()
		{
			
		}

		public void InitEffect(Point target, int damage)
		{
			GameObject targetObject = 
				NoSingleton<GameManager>.Instance.GetGameObjectByTargetCoordinates(target.Side, target.Position);

			// Parenting comes before setting localPosition, so the offset below is relative to the
			// target.
			transform.parent = targetObject.transform;

			transform.localPosition = new Vector3(0, 0, -100);
			transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			// The damage is shown negated: a damage of 5 displays as -5.
			TextMesh.text = (-damage).ToString();

			Vector3 targetPosition = new Vector3(0, 150, 0);
			// The true flag makes the end value relative, so the text rises 150 units from
			// wherever it starts.
			TweenParms tweenParms = new TweenParms().Prop("localPosition", targetPosition, true)
													.Ease(EaseType.Linear)
													.OnComplete(OnAnimationClompleteCallback, new object[] { gameObject });
			HOTween.To(transform, 3, tweenParms);
		}

		public void InitEffect(Vector3 pos, string target, int damage)
		{
			GameObject targetObject = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(target);
			
			// Here localPosition is set before the new parent is assigned, and assigning
			// transform.parent keeps the world position.
			transform.localPosition = pos + new Vector3(0, 0, -100);
			transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
			transform.parent = targetObject.transform;
			TextMesh.text = (-damage).ToString();

			Vector3 targetPosition = new Vector3(0, 150, 0);
			TweenParms tweenParms = new TweenParms().Prop("localPosition", targetPosition, true)
													.Ease(EaseType.Linear)
													.OnComplete(OnAnimationClompleteCallback, new object[] { gameObject });
			HOTween.To(transform, 3, tweenParms);
		}

		public void InitEffect(string target, int damage)
		{
			GameObject targetObject = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(target);
			// A missing target ends the call without starting any tween.
			if (targetObject == null)
			{
				return;
			}

			BaseGameUnit unit = targetObject.GetComponent<BaseGameUnit>();

			// Heroes get z = true and scale 1. Every other unit, including a null unit, gets z =
			// false and scale 2.
			InitEffect(target, damage, unit is GameHeroUnit, unit is GameHeroUnit ? 1 : 2);
		}

		public void InitEffect(string target, int damage, bool z, float scale)
		{
			GameObject targetObject = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(target);

			transform.parent = targetObject.transform;

			// With z = true the text starts at (0,0,-100) and moves +150 in y. With z = false it
			// starts at (0,100,0) and moves -150 in z.
			transform.localPosition = new Vector3(0, z ? 0 : 100, z ? -100 : 0);
			// Scale 2 gives 3 on each axis, and scale 1 gives 1.5.
			transform.localScale = new Vector3(1.5f, 1.5f, 1.5f) * scale;
			TextMesh.text = (-damage).ToString();

			Vector3 targetPosition = new Vector3(0, z ? 150 : 0, z ? 0 : -150);
			TweenParms tweenParms = new TweenParms().Prop("localPosition", targetPosition, true)
													.Ease(EaseType.Linear)
													.OnComplete(OnAnimationClompleteCallback, new object[] { gameObject });
			HOTween.To(transform, 3, tweenParms); 
		}

		private void OnAnimationClompleteCallback(TweenEvent pCallbackData)
		{
			Destroy((GameObject)((object[])pCallbackData.parms)[0]);
		}
	}
}
