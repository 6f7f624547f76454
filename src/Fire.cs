/*
 * A fire object that kills any player entering its area. It can be put out, which stops its child
 * particle systems before removing the object.
 */
using UnityEngine;

public class Fire : ActiveObject, IAreaEffect {
	internal Coordinates location;

	public override void Initialize(Model.Object myModel){
		base.Initialize (myModel);
		this.location = myModel.location;
	}

	#region IAreaEffect implementation
	public void OnAreaEnter (Character c)
	{
		if (c is Player) {
			Player player = c as Player;
			player.OnDeath (DeathType.Fire);
		}
	}

	public void OnAreaExit (Character c)
	{
		
	}
	#endregion

	public void Stop() {
		ParticleSystem[] waterEffects = this.GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem particle in waterEffects) {
			particle.Stop ();
		}
		// The one-second delay lets the stopped particles fade before the object is destroyed.
		GameObject.Destroy (this.gameObject, 1f);
	}
}
