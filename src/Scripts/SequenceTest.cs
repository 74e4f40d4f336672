using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

namespace Assets.Scripts
{
public class SequenceTest : MonoBehaviour 
{
	Sequence mySequence;
	
	float time = 3;
	
		// Use this for initialization
   	 void Start() 
		{
	        // Create a new Sequence with default parameters
			mySequence = new Sequence(new SequenceParms());
	
	        // Append a series of Tweens to the Sequence
			mySequence.Append(HOTween.To(transform, 1.0f, "localPosition", new Vector3(100, 0, 0), true));
			mySequence.Append(HOTween.To(transform, 1.0f, "localPosition", new Vector3(100, 0, 0), true));
			// Jumps to 2 s, the end of the two relative 1 s moves of 100 on x. It then reverses,
			// so play runs back toward the start.
			mySequence.GoTo (2);
				
				mySequence.Reverse();
				
			mySequence.Play();
    }
	
		void Update()
		{
				time -= Time.deltaTime;
				
				if (time < 0)
				{
					// Resetting to 100 makes the reversal fire 3 s after start, and then only
					// after another 100 s.
					time = 100;
				
				mySequence.Pause();
				
				mySequence.Reverse();
				mySequence.Play();
				}
		}
}
}
