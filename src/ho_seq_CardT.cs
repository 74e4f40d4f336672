/*
 * Plays a single 3 s card sequence. It narrows the local x scale by 0.2, then moves 2.5 units
 * along world z while tipping 90° about x. Next it shows and at once hides the MeshRenderer
 * through EnabledIntValue2, and finally turns Obj1 180° about x.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ho_seq_CardT : MonoBehaviour {
	
	public GameObject Obj1;

		private int _enabledIntValue2 = 0;
    public int EnabledIntValue2
    {
        get { return _enabledIntValue2; }
        set
        {
            _enabledIntValue2 = value;
			if (_enabledIntValue2 == 2)	{   GetComponent<MeshRenderer>().enabled = false; } 
			if (_enabledIntValue2 == 1)	{	GetComponent<MeshRenderer>().enabled = true;  }
        }
    }

		
void Start () 
{	
	Sequence tSeq = new Sequence( new SequenceParms().Loops(1));

	tSeq.Append(HOTween.To(transform, 1, "localScale", new Vector3(-0.2f,0,0),true));
	
	tSeq.Append(HOTween.To(transform, 0.5f,new TweenParms()
		.Prop("position", new Vector3(0,0,2.5f),true)
		.Prop("eulerAngles",new Vector3(90f, 0, 0),true)
		.Ease(EaseType.Linear)
		));
	
	// Reaching 1 shows the mesh; the zero-length tween to 2 that follows hides it the moment this
	// step ends.
	tSeq.Append(HOTween.To(this, 0.5f, "EnabledIntValue2", 1));
	
	tSeq.Append(HOTween.To(this, 0, "EnabledIntValue2", 2));
	
	tSeq.Append(HOTween.To(Obj1.transform, 1f,new TweenParms()
		.Prop("eulerAngles", new Vector3(180, 0, 0),true)
		.Ease(EaseType.Linear)
		));

	tSeq.Play();
 
   }
}
