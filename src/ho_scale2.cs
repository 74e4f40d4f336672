/*
 * Tweens Obj1's local scale to exactly 0.02 on every axis over 1 s with quadratic ease-out, once.
 */
using UnityEngine;
using Holoville.HOTween;

public class ho_scale2 : MonoBehaviour {
	
public GameObject Obj1;
public GameObject Obj2;

// Use this for initialization
	void Start () {	
	HOTween.To(Obj1.transform, 1,new TweenParms()
		.Prop("localScale", new Vector3(0.02f,0.02f,0.02f),false)
		.Ease(EaseType.EaseOutQuad)
		);
	}
}
