/*
 * Advances the particle system using unscaled time while the time scale is 0.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour {
	private ParticleSystem _particles;
	private void Start() {
		_particles = GetComponent<ParticleSystem>();
	}
	
	private void Update () {
		if(Time.timeScale == 0)
		{
			_particles.Simulate(Time.unscaledDeltaTime,true,false);
		}
	}
}
