/*
 * After a 1.6 s delay, tweens Obj1's local scale to exactly (0, -0.5, 0) over 2 s with cubic
 * ease-out, and passes Obj1 to KeepDisabled.
 */
using UnityEngine;
using Holoville.HOTween;

public class ho_scale1 : MonoBehaviour {
	
public GameObject Obj1;
public GameObject Obj2;

// Use this for initialization
	void Start () {
	
		
	HOTween.To(Obj1.transform, 2,new TweenParms()
		.Prop("localScale", new Vector3(0,-0.5f,0),false)
		.Ease(EaseType.EaseOutCubic)
		.Delay(1.6f)
		.KeepDisabled(Obj1)
		);
	}
	
}
