/*
 * Pulses ObjSun's scale forever: grows it by 0.2 on every axis over 1 s, then shrinks it back,
 * linearly.
 */
using UnityEngine;
using Holoville.HOTween;

public class ho_scale_sun : MonoBehaviour {
	
public GameObject ObjSun;

// Use this for initialization
	void Start () {	
	HOTween.To(ObjSun.transform, 1,new TweenParms()
		.Loops(-1,LoopType.Yoyo)
		.Prop("localScale", new Vector3(0.2f,0.2f,0.2f),true)
		.Ease(EaseType.Linear)
		);
	}	
}
