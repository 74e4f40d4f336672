using UnityEngine;

/// <summary>
/// Particles of the deploy effect: they start when the object is enabled and stop when it is
/// disabled.
/// </summary>
public class RendCardParticle : MonoBehaviour
{
    public void OnEnable()
    {
        foreach (var particles in GetComponentsInChildren<ParticleSystem>(true))
        {
            particles.Play();
        }
    }

    public void OnDisable()
    {
        foreach (var particles in GetComponentsInChildren<ParticleSystem>(true))
        {
            particles.Stop();
        }
    }
}
