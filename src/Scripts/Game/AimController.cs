using UnityEngine;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// The aim at the tip of the targeting arrow. It follows the pointer, snaps onto a target
	/// under it, and shows whether the target can be hit and whether the target or the attacker
	/// would die.
	/// </summary>
	public class AimController : MonoBehaviour
	{
		public GameObject AvailableMark;
		public GameObject UnavailableMark;
		public GameObject DeadMark;
		public GameObject SuicideMark;

		private GameObject _target;

		public void SetPosition(Vector3 position)
		{
			if (_target != null)
			{
				var targetPosition = _target.transform.position;
				transform.position = new Vector3(targetPosition.x, targetPosition.y, position.z);
				return;
			}
			transform.position = position;
		}

		public void Activate(bool isAvailable, GameObject target, bool isDead, bool isSuicide)
		{
			_target = isAvailable ? target : null;

			SetActive(AvailableMark, isAvailable);
			SetActive(UnavailableMark, target != null && !isAvailable);
			SetActive(DeadMark, isAvailable && isDead);
			SetActive(SuicideMark, isAvailable && isSuicide);
		}

		private static void SetActive(GameObject mark, bool active)
		{
			if (mark != null && mark.activeSelf != active)
			{
				mark.SetActive(active);
			}
		}
	}
}
