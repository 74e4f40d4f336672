/*
 * Uses the same codes as ho_seq_Card_part but plays once. The mesh is hidden by 1.5 s, shown 0.2 s
 * later and hidden again after a further 2 s. It stays hidden when the 3.7 s sequence ends.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ho_seq_Card_part2 : MonoBehaviour {
	
		private int _enabledIntValue = 0;
    public int EnabledIntValue
    {
        get { return _enabledIntValue; }
        set
        {
            _enabledIntValue = value;
			// Codes 1 and 2 toggle the flipbook; no tween here ends on them.
			if (_enabledIntValue == 1)	{ GetComponent<AnimatedTextureExtendedUV>().enabled = false;};
			if (_enabledIntValue == 2)	{ GetComponent<AnimatedTextureExtendedUV>().enabled = true;};
			if (_enabledIntValue == 3)	{ GetComponent<MeshRenderer>().enabled = false;};
			if (_enabledIntValue == 4)	{ GetComponent<MeshRenderer>().enabled = true;};
        }
    }

void Start () {

	Sequence tSeq = new Sequence( new SequenceParms().Loops(1));

	tSeq.Append(HOTween.To(this, 1.5f, "EnabledIntValue", 3));
	tSeq.Append(HOTween.To(this, 0.2f, "EnabledIntValue", 4));
	tSeq.Append(HOTween.To(this, 2f, "EnabledIntValue", 3));

	tSeq.Play();
	
 }
}
