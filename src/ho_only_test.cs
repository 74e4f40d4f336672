/*
 * Deactivates Tst2 at startup and plays a one-loop sequence that has nothing appended to it.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ho_only_test : MonoBehaviour {
	
	public GameObject Tst1;
	public GameObject Tst2;

// Use this for initialization
void Start ()
{
	Tst2.SetActive(false);
		

    Sequence tSeq2 = new Sequence( new SequenceParms().Loops(1));
	tSeq2.Play();
}
}
