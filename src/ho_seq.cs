/*
 * When PlayAnimation is set, loops forever. The loop slides this object 1 unit along local x,
 * switches the renderer of the ho_seq in GameObject off and back on through EnabledIntValue, then
 * slides back. The two moves cancel, so the loops do not drift.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ho_seq : MonoBehaviour {
	
	public ho_seq GameObject;
    public bool PlayAnimation;

	private float _enabledIntValue = 0;
    public float EnabledIntValue
    {
        get { return _enabledIntValue; }
        set
        {
            _enabledIntValue = value;
			// Only the exact values 1 and 0 act, so intermediate tween values change nothing.
			if (_enabledIntValue == 1)	{ GetComponent<Renderer>().enabled = false; };
			if (_enabledIntValue == 0)	{ GetComponent<MeshRenderer>().enabled = true;};
        }
    }
		
void Start () {
	
   if (!PlayAnimation)
        return;
		
	Sequence tSeq = new Sequence( new SequenceParms().Loops(-1));

	tSeq.Append(HOTween.To(transform, 1f, "localPosition", new Vector3(1, 0, 0),true));

	tSeq.Append(HOTween.To(GameObject, .5f, "EnabledIntValue", 1f));
	tSeq.Append(HOTween.To(GameObject, .5f, "EnabledIntValue", 0f));

	tSeq.Append(HOTween.To(transform, 1f, "localPosition", new Vector3(-1, 0, 0),true));

	tSeq.Play();
   	}
}
