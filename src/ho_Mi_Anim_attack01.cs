using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Animations;
using Assets.Scripts.Effects;
using Assets.Scripts.Engine;
using Assets.Scripts.Game;
using UnityEngine;

/// <summary>
/// One attack on the board: the attacker's model lunges at the target, the hit shows the damage
/// on every damaged object, the model flies back and this object removes itself.
/// </summary>
public class ho_Mi_Anim_attack01 : MonoBehaviour
{
    public class DmgStruct
    {
        public int Value { get; set; }
        public string DmgObjectId { get; set; }
    }

    public GameObject Enemy_MI;
    public ParentModifier Root_MI;
    public string AnimType;
    public string DamageAnimType;
    public List<DmgStruct> Dmgs = new List<DmgStruct>();

    public BaseGameUnit GameUnit { get; set; }
    public BaseGameUnit GameUnitTarget { get; set; }

    public float ForwardTime = 0.2f;
    public float BackTime = 0.3f;
    public AnimationCurve Curve1 = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve Curve2 = AnimationCurve.EaseInOut(0, 0, 1, 1);

    /// <summary>
    /// The attacker comes this much nearer the camera than the target, so it is drawn over it.
    /// </summary>
    private float zCompence = -50;

    public IEnumerator Start()
    {
        // Waits one frame so the caller has filled in the attack before it starts.
        yield return null;

        if (GameUnit != null && GameUnit.Effects != null && !string.IsNullOrEmpty(AnimType))
        {
            GameUnit.Effects.ActivatePermanentUnitEffect(AnimType, null, 0f, false);
        }

        if (Root_MI == null || Enemy_MI == null)
        {
            Hit();
            Finish();
            yield break;
        }

        Transform model = Root_MI.transform;
        Root_MI.PushParent(transform);
        Vector3 st_Pose = model.position;
        Vector3 fin_Pose = Enemy_MI.transform.position;
        fin_Pose.z = st_Pose.z + zCompence;

        yield return StartCoroutine(Move(model, st_Pose, fin_Pose, ForwardTime, Curve1));
        Hit();
        yield return StartCoroutine(Move(model, fin_Pose, st_Pose, BackTime, Curve2));

        if (Root_MI != null)
        {
            model.position = st_Pose;
            Root_MI.PopParent();
        }
        Finish();
    }

    private IEnumerator Move(Transform model, Vector3 from, Vector3 to, float time, AnimationCurve curve)
    {
        float passed = 0;
        while (passed < time)
        {
            if (model == null)
            {
                yield break;
            }
            passed += Time.deltaTime;
            model.position = Vector3.Lerp(from, to, curve.Evaluate(Mathf.Clamp01(passed / time)));
            yield return null;
        }
        if (model != null)
        {
            model.position = to;
        }
    }

    /// <summary>
    /// Each damaged object takes its damage number and, the attack's target, the damage effect.
    /// </summary>
    private void Hit()
    {
        if (!NoSingleton<GameManager>.HasInstance())
        {
            return;
        }
        GameManager gameManager = NoSingleton<GameManager>.Instance;
        string initiatorId = GameUnit != null ? GameUnit.Id : null;

        foreach (DmgStruct dmg in Dmgs)
        {
            if (gameManager.GetGameObjectByTargetID(dmg.DmgObjectId) == null)
            {
                continue;
            }
            gameManager.OnDamage(initiatorId, dmg.DmgObjectId, DamageAnimType, dmg.Value);
        }

        if (GameUnitTarget != null && GameUnitTarget.Effects != null && !string.IsNullOrEmpty(DamageAnimType))
        {
            EffectSkeletonInfo info = new EffectSkeletonInfo();
            if (Dmgs.Count > 0)
            {
                info.AddParam(NumericParamEntityInfo.TAG, new EffectParamContainer(Dmgs[0].Value));
            }
            GameUnitTarget.Effects.ActivatePermanentUnitEffect(DamageAnimType, info, 0f, false);
        }
    }

    /// <summary>
    /// The attacker is free to act again once its model is back in place.
    /// </summary>
    private void Finish()
    {
        if (GameUnit != null)
        {
            GameUnit.AttackInProgress = false;
            GameUnit.SetBusyState(BaseGameUnit.PositionState.Free);
        }
        Destroy(gameObject);
    }
}
