/*
 * Floating heal number parented to a target found by ID and shown as "+value". It is tweened
 * linearly back to the target's local origin over three seconds, and then the completion callback
 * destroys it, receiving this GameObject as its parameter.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Assets.Scripts.Engine;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Game.Effects
{
	public class HealEffect : MonoBehaviour 
	{
		public TextMeshPro TextMesh;

		private void Start()
		{
			
		}

		private void Update()
		{
			
		}

		public void InitEffect(string target, int healValue)
		{
			GameObject targetObject = NoSingleton<GameManager>.Instance.GetGameObjectByTargetID(target);
			BaseGameUnit unit = targetObject.GetComponent<BaseGameUnit>();

			transform.parent = targetObject.transform;

			// Heroes start 25 toward negative z and other units 25 toward positive z; both start
			// 25 up.
			if (unit != null && unit is GameHeroUnit)
			{
				transform.localPosition = new Vector3(0, 25, -25);
			}
			else
			{
				transform.localPosition = new Vector3(0, 25, 25);
			}
			
			// World rotation is zeroed so the text is not tilted by the target's rotation.
			transform.eulerAngles = new Vector3(0, 0, 0);

			TextMesh.text = "+" + healValue.ToString();

			Vector3 targetPosition = new Vector3(0, 0, 0);
			// The end value is not relative, so the text finishes exactly at local (0,0,0). For
			// example, from (0,25,25) it travels 25 down and 25 back in z.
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
