/*
 * After a two-second delay, grows Aura_MI's scale by 600 on each axis over four seconds,
 * restarting from the original scale endlessly.
 */
using Holoville.HOTween;
using UnityEngine;

public class Аura02 : MonoBehaviour
{
    public GameObject Aura_MI;
    public GameObject Aura_MI2;
    public Vector3 Pos;
    public AnimationCurve Curve1;
    public Color TestColor;
    public string ColorName;

    void Start()
    {
        HOTween.To(Aura_MI.transform, 4f, new TweenParms().Prop("localScale",
     new Vector3(600, 600, 600), relative: true).Delay(2f).Ease(EaseType.EaseInSine).Loops(-1, LoopType.Restart));
    }
}
