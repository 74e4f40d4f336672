/*
 * Blinks the MeshRenderer forever with a looping sequence that tweens EnabledIntValue. Each loop
 * hides the mesh at its start and shows it once the value reaches 1 after about 1.6 s. The mesh
 * stays shown during the 3 s climb to 2.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ho_Constans_Vis01 : MonoBehaviour {

	private float _enabledIntValue = 0;
    public float EnabledIntValue
    {
        get { return _enabledIntValue; }
        set
        {
            _enabledIntValue = value;
			// Only the exact values 0 and 1 act; intermediate tween values, and 2, leave the
			// renderer as it is.
			if (_enabledIntValue == 0f) { GetComponent<MeshRenderer>().enabled = false; };
			if (_enabledIntValue == 1f) { GetComponent<MeshRenderer>().enabled = true; };
        }
    }


// Use this for initialization
void Start ()
    {
		Sequence tSeq = new Sequence( new SequenceParms().Loops(-1));
        tSeq.Append(HOTween.To(this, 0.01f, "EnabledIntValue", 0f));
        tSeq.Append(HOTween.To(this, 1.6f, "EnabledIntValue", 1f));
        tSeq.Append(HOTween.To(this, 3, "EnabledIntValue", 2f));
		tSeq.Play();
    }
}
