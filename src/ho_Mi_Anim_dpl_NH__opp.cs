/*
 * On start, records the start, field and finish positions, then runs two tween chains at once on
 * Root_MI. The position chain brings the object onto the finish point in three stages and spawns
 * St_OBJ_particle before the last stage. The rotation chain swings the object around y, then tips
 * it on x and back.
 */
using Assets.Scripts.Animations;
using Holoville.HOTween;
using UnityEngine;

public class ho_Mi_Anim_dpl_NH__opp : MonoBehaviour
{
    public GameObject Root_MI;
    public GameObject Dop_Rot;
    public Transform Start_pos;
    public Transform Fin_pos;
    public GameObject Particle;
    public RendCardMask3_1 FX_DamageTV;
    public ho_seq_Card_Matrix01 FX_Matrix;
    public RendCardParticle FX_Particle;
    public GameObject St_OBJ_particle;
    public Transform Field;
    public RendererModifier MinionPicture;
    public RendererModifier Minion;
    public RendererModifier MI_AttackPwr;
    public RendererModifier MI_Health;

    private Vector3 Fin_Pose;
    private Vector3 St_Pose;
    private Vector3 Field_Pose;
    public AnimationCurve Curve1;
    public AnimationCurve Curve2;
    public AnimationCurve Curve3;
    private GameObject _collisionCopy;
    /// <summary>
    /// Added to z during the first two stages, so a start at z 0 is approached from z 500.
    /// </summary>
    private float zDelta = 500;
    /// <summary>
    /// Subtracted from Field's z, so the second stage ends at the field's z plus 180.
    /// </summary>
    private float zCompence = -180;
    /// <summary>
    /// The spawned particle sits this far above the finish point.
    /// </summary>
    private float yCompence = 200;
    private float scaleStart = 0.08f;
    private float scaleSrinkFin = -0.08f;
    private float scaleShake_t = 1f;
    private float scaleStart_t = 0.01f;
    private float scaleSrinkFin_t = 1.4f;
    private float scaleSrinkFin_t_delay = 2f;

    // Use this for initialization
    void Start()
    {
        St_Pose = Start_pos.transform.position;

        Field_Pose = Field.transform.position;

        Fin_Pose = Fin_pos.transform.position;

        // A near-instant snap to the start position, offset by zDelta on z.
        HOTween.To(Root_MI.transform, 0.01f, new TweenParms().Prop("position", new Vector3(St_Pose.x, St_Pose.y, St_Pose.z + zDelta)));


        HOTween.To(Root_MI.transform, 0.8f, new TweenParms().Prop("position",
            new Vector3(Fin_Pose.x, Fin_Pose.y, Fin_Pose.z + zDelta))
            .Ease(EaseType.EaseOutSine)

        .OnComplete(() =>
        {
            HOTween.To(Root_MI.transform, 0.9f, new TweenParms().Prop("position", new Vector3(Fin_Pose.x, Fin_Pose.y,
                Field_Pose.z - zCompence))
            .Ease(EaseType.EaseInOutQuad)

           .OnComplete(() =>
           {
               if (Fin_pos != null)
               {
                   // Spawned only after the second stage, at the finish point raised by yCompence,
                   // with no rotation.
                   _collisionCopy = Instantiate(St_OBJ_particle, new Vector3(Fin_Pose.x, Fin_Pose.y + yCompence, Fin_Pose.z), new Quaternion(0, 0, 0, 1)) as GameObject;
               }

               HOTween.To(Root_MI.transform, 1f, new TweenParms().Prop("position", new Vector3(Fin_Pose.x, Fin_Pose.y, Fin_Pose.z))
               .Ease(EaseType.EaseInOutQuad)

               );


           }));

        })


        );

        // Incremental looping repeats the change on top of where the previous loop ended, twice
        // over.
        HOTween.To(Root_MI.transform, 0.5f, new TweenParms().Prop("localRotation", new Vector3(0, 10, 0)).Ease(EaseType.EaseInOutSine)
            .Loops(2, LoopType.Incremental)

        .OnComplete(() =>
        {
            // Tilts by -20 on x after 0.1 s; the next tween adds the 20 back.
            HOTween.To(Root_MI.transform, 1f, new TweenParms().Prop("localRotation", new Vector3(-20, 0, 0), true).Ease(EaseType.EaseInOutQuad).Delay(0.1f)

            .OnComplete(() =>
            {
                HOTween.To(Root_MI.transform, 0.5f, new TweenParms().Prop("localRotation", new Vector3(20, 0, 0), true).Ease(EaseType.EaseInOutQuad));

            }));
        }));

    }
}
