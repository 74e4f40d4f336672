/*
 * Shows a damage text. Enabling hides the text at zero scale and arms a coroutine that waits for
 * StartAnimation, then grows the text by 1.5 over one second on Curve1 and drifts it 20 up over
 * five. InvalidateEffect rearms the effect, and OnEnable sets the flag straight away.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class ho_sc_Mi_att01 : MonoBehaviour
{
    public GameObject PointDam_txt;
    public AnimationCurve Curve1;
    public bool StartAnimation { get; set; }

    public void OnEnable()
    {
        InvalidateEffect();
        StartAnimation = true;
    }

    IEnumerator StartAnimationCoroutine()
    {
        while (StartAnimation == false)
        {
            yield return null;
        }

        HOTween.To(PointDam_txt.transform, 1f, new TweenParms().Prop("localScale",
            new Vector3(1.5f, 1.5f, 1.5f), true).Ease(Curve1));

        HOTween.To(PointDam_txt.transform, 5f, new TweenParms().Prop("localPosition",
            new Vector3(0, 20, 0), true));
    }

    public void InvalidateEffect()
    {
        StartAnimation = false;
        PointDam_txt.transform.localScale = new Vector3(0, 0, 0);

        StartCoroutine(StartAnimationCoroutine());
    }
}
