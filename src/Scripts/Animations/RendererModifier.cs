/*
 * Counts holders of this object's renderer: LockRenderer increments the count and returns the
 * renderer, and UnlockRenderer decrements it, so calls must be paired.
 */
using UnityEngine;
using Assets.Scripts.Controllers.Battle;
using Assets.Scripts.Animations;

namespace Assets.Scripts.Animations {
    public class RendererModifier : MonoBehaviour 
{
    int _modifiersCount;

    public Renderer LockRenderer()
    {
        _modifiersCount += 1;
        return GetComponent<Renderer>();
    }
    public void UnlockRenderer()
    {
        _modifiersCount -= 1;
    }
}
}
