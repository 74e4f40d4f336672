/*
 * Fades the renderer's _TintColor alpha in, holds it, fades it out, then destroys the object.
 * Start sets the alpha to 0. Update waits delay seconds, then picks the phase from the time
 * elapsed since the delay ended.
 */
using UnityEngine;

public class EX_FadeInOutScript : MonoBehaviour {
	
public AnimationCurve AnimCurve;
	
	private float time;
	private float alpha;
	

	public float delay= 5.0f;
	public float alphaInDuration = 2.0f;
	public float alphaStayDuration = 1.0f;
	public float alphaOutDuration = 3.0f;
	public float otherColors= 0.5f; 
	private bool killObjectOnEnd = true;


	// Use this for initialization
	void Start () {

		// The in and out durations are divisors below, so non-positive values are raised to 0.1 to
		// avoid dividing by zero.
		if(alphaInDuration <= 0)
		{
			alphaInDuration = 0.1f;
			Debug.Log("Please don't set AlphaIn to zero or below...(matAlphaInOut script)");		
		}
		
		if(alphaOutDuration <= 0)
		{
			alphaOutDuration = 0.1f;
			Debug.Log("Please don't set AlphaOut to zero or below...(matAlphaInOut script)");		
		}
		
		
			
			// alpha is still 0 at this point, so the object starts fully transparent.
			Color tmpColor = GetComponent<Renderer>().material.GetColor("_TintColor");
			tmpColor.a = alpha;
			GetComponent<Renderer>().material.SetColor("_TintColor", tmpColor);
	
	}
	
	// Update is called once per frame
	void Update () {
		
		
		time += Time.deltaTime;
	
		if (time > delay)
		{
	
			// time becomes phase time here and is restored at the end of the block, so the field
			// keeps counting total time. With delay 5, in 2, stay 1 and out 3, a total of 8.5 s
			// gives phase time 3.5 and alpha 1 - 0.5 / 3 ≈ 0.83.
			time = time - delay;
			
			if(time < alphaInDuration)
				{
				alpha = time/alphaInDuration;
				}
			
			if((time >= alphaInDuration) && (time < alphaInDuration + alphaStayDuration))
				{
				alpha = 1;
				}
			
			if((time >= alphaInDuration + alphaStayDuration) &&  (time < alphaInDuration + alphaStayDuration + alphaOutDuration))
				{
				alpha = 1.0f - (time - (alphaInDuration + alphaStayDuration)) / alphaOutDuration;
				}
			
			
			Color tmpColor = GetComponent<Renderer>().material.GetColor("_TintColor");
			tmpColor.a = alpha;
			GetComponent<Renderer>().material.SetColor("_TintColor", tmpColor);
		
			// killObjectOnEnd is private and set to true, so reaching the end of the fade-out
			// destroys the object.
			if(time >= alphaInDuration + alphaStayDuration + alphaOutDuration)
			{
			if(killObjectOnEnd)//that's will let you destroy the object directly
			{
			Object.Destroy(this.gameObject);
	
			}
			}
			time = time+delay;
		}
	}
}
