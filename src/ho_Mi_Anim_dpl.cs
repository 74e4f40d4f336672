/*
 * Plays a one-shot strike from Root_MI to Enemy_MI as a coroutine. Root_MI is reparented under
 * Dop_Rot, lifted toward the enemy's side, then tweened to a point near the enemy while Dop_Rot
 * grows. On arrival DamageObject starts and a collision effect spawns. After Root_MI tweens back,
 * its parent, angles and scale are restored, this object is destroyed, and EnemyPoint follows a
 * second later.
 */
using Assets.Scripts.Animations;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;
using System.Collections;
using UnityEngine;

public class ho_Mi_Anim_dpl : MonoBehaviour
{
    public ParentModifier Root_MI;
    public GameObject EnemyPoint;
    public GameObject Dop_Rot;
    public GameObject Enemy_MI;
    public GameObject Particle;
    public Vector3 Pos;
    private Vector3 Pos1 = new Vector3();
    private Vector3 Pos2 = new Vector3();
    public AnimationCurve Curve1;
    public AnimationCurve Curve2;
    public AnimationCurve Curve3;
    public ho_sc_Mi_att01 DamageObject;
    public GameObject CollisionEffectObject;
    public bool CanAttack;
    /// <summary>
    /// When the enemy is above Root_MI, the target point sits this far below the enemy; when the
    /// enemy is not above, HalfHeightB raises the target point instead.
    /// </summary>
    [NonSerialized]
    public float HalfHeightT = 220f;
    [NonSerialized]
    public float HalfHeightB = 100f;
    private int _fakeVar;
    private GameObject _collisionCopy;
    /// <summary>
    /// True only during the coroutine's first frame, so an OnEnable in that window starts no second
    /// run.
    /// </summary>
    private bool _effectInProgress;

    /// <summary>
    /// Sets Pos1 and Pos2, moves the target vertically toward Root_MI, and returns whether the
    /// enemy is higher. With the root at y 0, an enemy at y 500 gives Pos2.y 280 and true; an enemy
    /// at y -300 gives -200 and false.
    /// </summary>
    private bool CalculatePositions(GameObject Root_MI, GameObject Enemy_MI)
    {
        Pos1 = Root_MI.transform.position;
        Pos2 = Enemy_MI.transform.position;

        bool yn = Pos2.y > Pos1.y;

        if (Pos2.y > Pos1.y)
        {
            Pos2 -= new Vector3(0, HalfHeightT, 0);
        }
        else
        {
            Pos2 += new Vector3(0, HalfHeightB, 0);
        }

        Pos = Pos2 - Root_MI.transform.position;

        return yn;
    }

    void OnEnable()
    {
        if (_effectInProgress)
        {
            return;
        }

        StartEffect();
    }

    void OnDisable()
    {
        _effectInProgress = false;
    }

    void StartEffect()
    {
        // If other code clears CanAttack before the wait loop below, the strike holds until
        // CanAttack is set again.
        CanAttack = true;
        Particle.SetActive(false);
        EnemyPoint.SetActive(false);
        StartCoroutine(EffectCoroutine());
    }

    void StopEffect()
    {

    }

    IEnumerator EffectCoroutine()
    {
        _effectInProgress = true;

        yield return null;

        _effectInProgress = false;

        // Root_MI outlives this object, so these values are saved here and put back at the end.
        Vector3 savedScale = Root_MI.transform.localScale;
        Vector3 savedEulerAngles = Root_MI.transform.localEulerAngles;
        Vector3 savedLocalPos = Dop_Rot.transform.localPosition;

        Root_MI.PushParent(Dop_Rot.transform);

        Particle.transform.position = Enemy_MI.transform.position;
        Particle.SetActive(true);

        EnemyPoint.transform.position = Enemy_MI.transform.position;
        EnemyPoint.SetActive(true);
        // Detached so it survives Destroy(gameObject) and can be destroyed separately a second
        // later.
        EnemyPoint.transform.parent = null;

        bool yn = CalculatePositions(Root_MI.gameObject, Enemy_MI);

        float scaleDuration = 0.5f;
        float scaleYDelta = 20f;
        float zIndexDelta = -600;
        float moveDuration = 0.5f;
        float returnMoveDuration = 0.6f;
        float moveScaleSize = 1.1f;
        float endMoveScaleSize = 1.5f;
        HOTween.To(Root_MI.transform, scaleDuration, new TweenParms().Prop("position", new Vector3(0, !yn ? -scaleYDelta : scaleYDelta, zIndexDelta), true).Delay(0f).Ease(EaseType.EaseOutQuad));

        // This is the angle between the vertical pointing toward the enemy and the root-to-target
        // line; Pos1 at (0,0) with Pos2 at (100,100) gives 45.
        float angle = Vector2.Angle(!yn ? new Vector2(0, -1) : new Vector2(0, 1), new Vector2(Pos2.x - Pos1.x, Pos2.y - Pos1.y));

        Debug.Log(angle);



        // A third of that angle, signed by the target's side, becomes the yaw: -15 in that
        // example.
        angle = !(!yn ? Pos2.x > Pos1.x : Pos1.x > Pos2.x) ? -angle / 3 : angle / 3;

        yield return new WaitForSeconds(scaleDuration);

        yield return new WaitForSeconds(0.1f);

        while (!CanAttack)
        {
            yield return null;
        }

        HOTween.To(Root_MI.transform, moveDuration, new TweenParms().Prop("localEulerAngles", new Vector3(0, angle, 0), true).Ease(EaseType.Linear));

        // The callback checks Enemy_MI because the enemy may be gone by the time the move ends.
        HOTween.To(Root_MI.transform, moveDuration, new TweenParms().Prop("position", new Vector3(Pos2.x, Pos2.y, Pos2.z + zIndexDelta), false).Ease(EaseType.EaseInQuad)
            .OnComplete(() =>
            {
                DamageObject.StartAnimation = true;
                if (Enemy_MI != null)
                {
                    _collisionCopy = Instantiate(CollisionEffectObject, Enemy_MI.transform.position, new Quaternion(0, 90, 90, 1)) as GameObject;
                }
            }));

        // Dop_Rot grows to 1.1 over 0.4 s, then to 1.5 in the last 0.1 s, so both tweens end with
        // the 0.5 s move.
        HOTween.To(Dop_Rot.transform, 0.4f, new TweenParms().Prop("localScale", new Vector3(moveScaleSize, moveScaleSize, moveScaleSize), false).Delay(0f).Ease(EaseType.EaseInQuad));
        HOTween.To(Dop_Rot.transform, 0.1f, new TweenParms().Prop("localScale", new Vector3(endMoveScaleSize, endMoveScaleSize, endMoveScaleSize), false).Delay(0.4f).Ease(EaseType.EaseInQuad));

        yield return new WaitForSeconds(moveDuration);

        HOTween.To(Root_MI.transform, returnMoveDuration, new TweenParms().Prop("position", new Vector3(Pos1.x, Pos1.y, Pos1.z)).Ease(Curve1));
        HOTween.To(Dop_Rot.transform, returnMoveDuration, new TweenParms().Prop("localScale", new Vector3(1f, 1f, 1f), false).Delay(0f).Ease(Curve1));
        HOTween.To(Root_MI.transform, returnMoveDuration, new TweenParms().Prop("localEulerAngles", new Vector3(0, -angle, 0), true).Ease(EaseType.EaseOutExpo));

        yield return new WaitForSeconds(returnMoveDuration + 0.1f);

        Debug.Log("effect finished");

        Dop_Rot.transform.localPosition = savedLocalPos;

        Root_MI.PopParent();
        Root_MI.transform.localEulerAngles = savedEulerAngles;
        Root_MI.transform.localScale = savedScale;

        if (_collisionCopy != null)
        {
            Destroy(_collisionCopy.gameObject);
        }

        Destroy(gameObject);
        Destroy(EnemyPoint.gameObject, 1f);
    }



    IEnumerator Start()
    {
        yield return new WaitForSeconds(0f);
    }
}
