/*
 * Drives a two-minute sun effect from one Start call. Every tween is launched at once, and its
 * Delay places it on a shared timeline. Checked object by object and property by property, no two
 * tweens overlap in time, so none fights another for the same value.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ho_seq_all_Sun : MonoBehaviour {
	
public GameObject PGlow01;
public GameObject PGlow02;
public GameObject PShum01;
public GameObject PStreak01;
	
// Use this for initialization
	void Start () {

		
		// PStreak01 drifts by the given offset over 24 s. Meanwhile its scale reaches fixed values
		// by 20 s, then collapses to zero between 20 s and 32 s.
		HOTween.To(PStreak01.transform, 24f, new TweenParms()
			.Prop("localPosition", new Vector3(10.467f, 1.397717f, 0), true)
			.Delay(0f)
			.Ease(EaseType.EaseInOutCubic)
		);
		
		HOTween.To(PStreak01.transform, 20f, new TweenParms()
			.Prop("localScale", new Vector3(0.49f, 1.15f, 19.09f),false)
			.Delay(0f)
			.Ease(EaseType.EaseInOutSine)
		);
		
		HOTween.To(PStreak01.transform, 12f, new TweenParms()
			.Prop("localScale", new Vector3(0f, 0f, 0f),false)
			.Delay(20f)
			.Ease(EaseType.EaseInOutSine)
		);
		
		
		// PGlow02 scale steps: +10 from 6 to 12 s, -10 from 20 to 34 s, +10 from 65 to 93 s and
		// -20 from 93 to 121 s. That is a net -10 on each axis.
		HOTween.To(PGlow02.transform, 6f, new TweenParms()
			.Prop("localScale", new Vector3(10f, 10f, 10f),true)
			.Delay(6f)
		);
		
		HOTween.To(PGlow02.transform, 14f, new TweenParms()
			.Prop("localScale", new Vector3(-10f, -10f, -10f),true)
			.Delay(20f)
			.Ease(EaseType.EaseInOutSine)
		);
		
		HOTween.To(PGlow02.transform, 28f, new TweenParms()
			.Prop("localScale", new Vector3(10f, 10f, 10f),true)
			.Delay(65f)
			.Ease(EaseType.EaseInOutSine)
		);	
		
		HOTween.To(PGlow02.transform, 28f, new TweenParms()
			.Prop("localScale", new Vector3(-20f, -20f, -20f),true)
			.Delay(93f)
			.Ease(EaseType.EaseInOutSine)
		);
		

		
		// PShum01 repeats PGlow02's later steps but starts with +(3, 3, 4) from 6 to 20 s, so its
		// net change is (-17, -17, -16).
		HOTween.To(PShum01.transform, 14f, new TweenParms()
			.Prop("localScale", new Vector3(3f, 3f, 4f),true)
			.Delay(6f)
		);
		
		HOTween.To(PShum01.transform, 14f, new TweenParms()
			.Prop("localScale", new Vector3(-10f, -10f, -10f),true)
			.Delay(20f)
			.Ease(EaseType.EaseInOutSine)
		);
		
		HOTween.To(PShum01.transform, 28f, new TweenParms()
			.Prop("localScale", new Vector3(10f, 10f, 10f),true)
			.Delay(65f)
			.Ease(EaseType.EaseInOutSine)
		);	
		
		HOTween.To(PShum01.transform, 28f, new TweenParms()
			.Prop("localScale", new Vector3(-20f, -20f, -20f),true)
			.Delay(93f)
			.Ease(EaseType.EaseInOutSine)
		);
		
		
		
		
		// PGlow01 drifts over 24 s, grows by (1, 1, 0.2) in the first 6 s, then shrinks to zero by
		// 18 s.
		HOTween.To(PGlow01.transform, 24f, new TweenParms()
			.Prop("localPosition", new Vector3(3.399f, 0.3923335f, 0),true)
			.Delay(0f)
			.Ease(EaseType.EaseInOutCubic)
		);
		
		HOTween.To(PGlow01.transform, 6f, new TweenParms()
			.Prop("localScale", new Vector3(1f, 1f, 0.2f),true)
			.Delay(0f)
			.Ease(EaseType.EaseInOutSine)
		);
		
		HOTween.To(PGlow01.transform, 12f, new TweenParms()
			.Prop("localScale", new Vector3(0, 0f, 0f),false)
			.Delay(6f)
			.Ease(EaseType.EaseInOutSine)
		);
	}
	
}
