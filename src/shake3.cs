/*
 * On enable, a coroutine marks IsPlayed for one frame, then records the camera position. If shake
 * is positive or EffectSkeleton is enabled, it applies a single random offset within shakeAmount;
 * otherwise it sets shake to zero. OnEnable does not start the coroutine while IsPlayed is set.
 */
using Assets.A_A_Test_place.Script;
using System;
using System.Collections;
using UnityEngine;

public class shake3 : MonoBehaviour
{
    public Camera Camera;
    public EffectSkeleton EffectSkeleton;
    public Vector3 OriginalPos;
    public float shake;
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;
    public bool IsPlayed;

    void OnEnable()
    {
        if (IsPlayed)
        {
            return;
        }

        StartEffect();
    }

    /// <summary>
    /// Puts the camera back where the shake found it, so the next enable starts from there.
    /// </summary>
    void OnDisable()
    {
        // Disabling within the coroutine's first frame skips the restore, because OriginalPos has
        // not yet been recorded for this run.
        if (!IsPlayed)
        {
            Camera.transform.position = OriginalPos;
        }

        IsPlayed = false;
    }

    void StartEffect()
    {
        StartCoroutine(EffectCoroutine());
    }

    void StopEffect()
    {

    }

    IEnumerator EffectCoroutine()
    {
        IsPlayed = true;

        yield return null;

        IsPlayed = false;

        OriginalPos = Camera.transform.position;
        
        if (shake > 0 || (EffectSkeleton != null && EffectSkeleton.IsEnabled))
        {
            Camera.transform.localPosition = OriginalPos + UnityEngine.Random.insideUnitSphere * shakeAmount;
            shake -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shake  = 0;
        }
    }



    IEnumerator Start()
    {
        yield return new WaitForSeconds(0f);
    }
}
