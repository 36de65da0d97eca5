/*
 * Plays the cash, share or gold particle effect that FairiePresent looks up on a present's parent
 * object, skipping any effect left unassigned and moving it onto the "Particle" layer before
 * playing.
 */
using UnityEngine;

public class FairieParticles : MonoBehaviour 
{
	public ParticleSystem cashParticle;
	public ParticleSystem shareParticle;
	public ParticleSystem goldParticle;

	public void PlayCashParticle()
	{
		if (cashParticle != null)
		{
			cashParticle.gameObject.layer = LayerMask.NameToLayer("Particle");
			cashParticle.Play();
		}
	}

	public void PlayShareParticle()
	{
		if (shareParticle != null)
		{
			shareParticle.gameObject.layer = LayerMask.NameToLayer("Particle");
			shareParticle.Play();
		}
	}
	
	public void PlayGoldParticle()
	{
		if (goldParticle != null)
		{
			goldParticle.gameObject.layer = LayerMask.NameToLayer("Particle");
			goldParticle.Play();
		}
	}
}
