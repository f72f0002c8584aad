/*
 * Plays the muzzle effects by lighting shotLight and emitting one shotFlare particle, skipping
 * either one when it is unset.
 */
using UnityEngine;

public class ShotPoint : MonoBehaviour {

	public ParticleSystem shotFlare;
	public ExplosionLight shotLight;

	public void Shot(){
		if (shotLight) {
			shotLight.Light ();
		}
		if (shotFlare) {
			shotFlare.Emit (1);
		}
	}
}
