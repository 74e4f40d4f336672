/*
 * Moves Objjjj and Objjj2 each by (20, 20, 0) from their start positions over 2 s with sine
 * ease-out. Each tween restarts from the start position forever.
 */
using UnityEngine;
using Holoville.HOTween;

public class ho_T : MonoBehaviour {

public GameObject Objjjj;
public GameObject Objjj2;

// Use this for initialization
	void Start () {
	 HOTween.To(Objjjj.transform, 2, 
        new TweenParms().Prop("localPosition", new Vector3(20, 20, 0),true)
        .Ease(EaseType.EaseOutSine)
		.Loops(-1, LoopType.Restart)
        );
		
	 HOTween.To(Objjj2.transform, 2, 
        new TweenParms().Prop("localPosition", new Vector3(20, 20, 0),true)
        .Ease(EaseType.EaseOutSine)
		.Loops(-1, LoopType.Restart)
        );
		
	}
	
}
