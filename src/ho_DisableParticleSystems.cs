/*
 * Action wipes the live particles from each listed system and stops it. Passing false limits both
 * calls to that system itself, so its child systems are left as they are.
 */
using UnityEngine;

public class ho_DisableParticleSystems : MonoBehaviour {
	
	public ParticleSystem[] Systems;

	public void Action()
	{
		foreach (ParticleSystem system in Systems) {
            system.Clear(false);
            system.Stop(false);
            } //end foreach
	}
}
