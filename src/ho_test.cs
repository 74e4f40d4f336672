/*
 * Chains two tweens. First, Obj1 moves 5 units along world x while its scale goes to (1, 1, 0)
 * over 2 s on Curve. Only when that completes does Obj2 start rotating 180° about x and back,
 * forever.
 */
using UnityEngine;
using Holoville.HOTween;


public class ho_test : MonoBehaviour {

public Renderer Rend1;
public GameObject Obj1;
public GameObject Obj2;
public AnimationCurve Curve;

// Use this for initialization
	void Start () {
	
	TweenParms twpro = new TweenParms()
		.Prop("position", new Vector3(5, 0, 0),true)
		.Prop("localScale", new Vector3(1,1,0))
		.Ease(Curve)
		.Delay(0.1f)
		.KeepDisabled(Obj1);
		
	TweenParms twpr2 = new TweenParms()
		.Prop("eulerAngles", new Vector3(180, 0, 0),true)
		.Prop("renderer", false)
		.Ease(EaseType.Linear)
		.Delay(0.1f)
		.KeepEnabled(Obj2)
		.Loops(-1,LoopType.YoyoInverse);
		
	HOTween.To(Obj1.transform, 2, twpro
		.OnComplete(delegate { 
			HOTween.To(Obj2.transform, 1, twpr2);
			}
		));	
	// This prints at startup, before either tween finishes.
	print("fly is normal");
	
	}
}
