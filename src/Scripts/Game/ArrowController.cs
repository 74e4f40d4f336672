using UnityEngine;

namespace Assets.Scripts.Game
{
	/// <summary>
	/// The targeting arrow: it is drawn from its root, on the selected unit, to its target end,
	/// which carries the aim.
	/// </summary>
	public class ArrowController : MonoBehaviour
	{
		public GameObject ArrowRoot;
		public GameObject ArrowTarget;
	}
}
