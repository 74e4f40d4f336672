/*
 * Blinks the MeshRenderer forever through EnabledIntValue codes: 1 and 2 switch the
 * AnimatedTextureExtendedUV flipbook off and on, and 3 and 4 hide and show the mesh. Each 5.7 s
 * loop hides the mesh by 1.7 s and shows it 1 s later. It then hides the mesh again by the end of
 * a 3 s step.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ho_seq_Card_part : MonoBehaviour {
	
		private int _enabledIntValue = 0;
    public int EnabledIntValue
    {
        get { return _enabledIntValue; }
        set
        {
            _enabledIntValue = value;
			if (_enabledIntValue == 1)	{ GetComponent<AnimatedTextureExtendedUV>().enabled = false;};
			if (_enabledIntValue == 2)	{ GetComponent<AnimatedTextureExtendedUV>().enabled = true;};
			if (_enabledIntValue == 3)	{ GetComponent<MeshRenderer>().enabled = false;};
			if (_enabledIntValue == 4)	{ GetComponent<MeshRenderer>().enabled = true;};
        }
    }

void Start () {

	Sequence tSeq = new Sequence( new SequenceParms().Loops(-1));

	// Each step ends on a mesh code, so the flipbook's enabled state is not the target of any
	// step.
	tSeq.Append(HOTween.To(this, 1.7f, "EnabledIntValue", 3));
	tSeq.Append(HOTween.To(this, 1f, "EnabledIntValue", 4));
	tSeq.Append(HOTween.To(this, 3, "EnabledIntValue", 3));

	tSeq.Play();
	
 }
}
