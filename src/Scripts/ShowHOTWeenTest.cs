/*
 * Each frame, moves X at a steady rate from StartValue to EndValue over Time seconds and stops it
 * at EndValue.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Assets.Scripts
{
public class ShowHOTWeenTest : MonoBehaviour
{
		public float X;
		public float StartValue = -100;
		public float EndValue = 100;
		public float Time = 2;
	
	public void Update()
	{
		// A value of 0 is treated as unset, so X restarts from StartValue.
		if (X == 0)
			{
				X = StartValue;
			}
			
			float old_x = X;
			
			float destLen = ((EndValue - StartValue) /Time); 
			float frameLen = destLen * UnityEngine.Time.deltaTime;
			X += frameLen;
			
			// A product of zero or below means X reached or crossed EndValue this frame.
			if ((old_x -EndValue)*(X-EndValue) <= 0)
				{
					X = EndValue;
				}
	}
}
}
