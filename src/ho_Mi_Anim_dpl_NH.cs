/*
 * Each frame checks EffectSkeleton: while it is missing or disabled, IsPlayed is cleared. Once it
 * is enabled, PlayOnce records the world positions of Start_pos, Field and Fin_pos a single time.
 * Disabling this component also clears IsPlayed, so the next enabled stretch records the positions
 * again.
 */
using Assets.A_A_Test_place.Script;
using Assets.Scripts.Animations;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class ho_Mi_Anim_dpl_NH : MonoBehaviour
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
    public EffectSkeleton EffectSkeleton;
    /// <summary>
    /// Set after the first capture, which keeps the positions fixed for as long as EffectSkeleton
    /// stays enabled.
    /// </summary>
    private bool IsPlayed;
    private float zDelta = 500;
    private float zCompence = -180;
    private float yCompence = 200;

    private void PlayOnce()
    {
        if (IsPlayed)
        {
            return;
        }

        IsPlayed = true;

        St_Pose = Start_pos.transform.position;

        Field_Pose = Field.transform.position;

        Fin_Pose = Fin_pos.transform.position;
    }

    // Update is called once per frame
    public void Update()
    {
        // A null EffectSkeleton counts as disabled instead of raising an error.
        if (EffectSkeleton == null || !EffectSkeleton.IsEnabled)
        {
            IsPlayed = false;
            return;
        }
        
        PlayOnce();
    }

    public void OnDisable()
    {
        IsPlayed = false;
    }
}
