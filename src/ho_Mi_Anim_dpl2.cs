/*
 * On start, stores the enemy offset in Pos and schedules four relative tweens on Root_MI. First
 * comes a near-instant scale bump, then a one-second scale driven by Curve1. From the two-second
 * mark, a shrink and a slide toward the enemy run together.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;


public class ho_Mi_Anim_dpl2 : MonoBehaviour
{

    public GameObject Root_MI;
    public GameObject Dop_Rot;
    public GameObject Enemy_MI;
    public GameObject Particle;
    public Vector3 Pos;
    public AnimationCurve Curve1;
    public AnimationCurve Curve2;
    public AnimationCurve Curve3;
    private float scaleStart = 0.08f;
    /// <summary>
    /// Equal and opposite to scaleStart, so the final shrink undoes the initial bump.
    /// </summary>
    private float scaleSrinkFin = -0.08f;
    private float scaleShake_t = 1f;
    private float scaleStart_t = 0.01f;
    private float scaleSrinkFin_t = 1.4f;
    private float scaleSrinkFin_t_delay = 2f;

    private void PlayEffect(GameObject Root_MI, GameObject Enemy_MI)
    {
        Pos = Enemy_MI.transform.position - Root_MI.transform.position;
    }


    void Start()
    {
        PlayEffect(Root_MI, Enemy_MI);

        HOTween.To(Root_MI.transform, scaleStart_t, new TweenParms().Prop("localScale", new Vector3(scaleStart, scaleStart, scaleStart), relative: true).Delay(0f));
        HOTween.To(Root_MI.transform, scaleShake_t, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 0f), relative: true).Delay(scaleStart_t).Ease(Curve1));
        HOTween.To(Root_MI.transform, scaleSrinkFin_t, new TweenParms().Prop("localScale", new Vector3(scaleSrinkFin, scaleSrinkFin, scaleSrinkFin), relative: true)
            .Delay(scaleSrinkFin_t_delay).Ease(EaseType.EaseOutCubic));
        // Slides by Pos's x and y in local space over 1.4 s and leaves z unchanged.
        HOTween.To(Root_MI.transform, scaleSrinkFin_t, new TweenParms().Prop("localPosition", new Vector3(Pos.x, Pos.y, 0), relative: true)
            .Delay(scaleSrinkFin_t_delay).Ease(EaseType.EaseOutCubic));
    }
}
