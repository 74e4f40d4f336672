/*
 * Update clears the inspector flag Do as soon as it is set.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class Base64Test : MonoBehaviour
	{
		public int Length;

		public bool Do;

		private void Update()
		{
			if (Do)
			{
				Do = false;
			}
		}
	}
}
