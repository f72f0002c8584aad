/*
 * Drives a single projectile. Start launches it, collisions decide whether it bounces, damages a
 * Destroyable or explodes, and BlowUp releases the explosion and any cluster bullets before
 * removing it. SetPowerUps must run before Start, because the launch reads bulletSpeed there.
 * OnHit reports hits by non-shatter player bullets.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {

	public enum CollisionResult {HitMovingObject, BounceDestroyable, HitBullet};
	public delegate void hit(CollisionResult result);
	public event hit OnHit;

	public PhotonPlayer owner;
	public bool isPlayerBullet;
	public bool isShatter;
	public float damage;
	public float bulletSpeed;
	public Transform explosion;
	public int rebound;
	public int clusters;
	public GameObject clusterPrefab;

	Transform tform;
	Rigidbody rbody;

	bool blowUp;

	// Use this for initialization
	void Start () {
		tform = transform;
		rbody = rigidbody;

		// Multiplying by mass makes the impulse give a launch speed of bulletSpeed whatever the
		// rigidbody's mass.
		rbody.AddForce (transform.forward * bulletSpeed * rbody.mass, ForceMode.Impulse);

	}

	public void SetPowerUps(bool pu_BouncyBullets, bool pu_HeavyBullets, bool pu_SniperBullets, bool pu_ClusterBullets){
		float Diameter = 1;
		if (isPlayerBullet && !isShatter) {
			if(pu_BouncyBullets){
				rebound = 1;
			}
			if(pu_HeavyBullets){
				Diameter += 1;
				// Heavy sets speed to a fixed 4 before the sniper check runs, so both together
				// give 12, while sniper alone triples the prefab speed.
				bulletSpeed = 4f;
				damage = 2f;
			}
			if(pu_SniperBullets){
				bulletSpeed *= 3;
			}
			if(pu_ClusterBullets){
				Diameter += 1;
				clusters = 4;
			}
			// Size grows only with heavy or cluster: one of them gives diameter 2, both give 3.
			if(Diameter > 1){
				transform.localScale = new Vector3(Diameter, Diameter, Diameter);
			}
		}
	}

	void OnCollisionExit(){
		// After a bounce the bullet turns to face its new velocity, so the yaw that BlowUp spreads
		// clusters from follows the flight.
		tform.LookAt (tform.position+rbody.velocity);
	}
	void OnCollisionEnter(Collision col){
		if (!blowUp) {
			// Colliders on layer 0 skip all target checks but still use up a rebound or explode
			// below.
			if (col.gameObject.layer > 0) {

				Transform parent = col.transform.root;
				Destroyable tnk = parent.GetComponent<Destroyable> ();
				if (tnk) {
					bool hitTarget = false;
					if (tnk.reflection > 0) {
						float chance = Random .Range (0, 1f);
						// chance is uniform in 0..1, so reflection 0.3 deflects about 30% of hits.
						// A deflected bullet with no rebounds left gets one, so the check below
						// lets it bounce instead of exploding.
						if (chance > tnk.reflection) {
								hitTarget = true;
						} else if (rebound == 0) {
								rebound = 1;
						}
					}	else {
							hitTarget = true;
					}
					if (!hitTarget) Hit (CollisionResult.BounceDestroyable);
										
					if (hitTarget) {
							if (isPlayerBullet && !isShatter) {
								Hit (CollisionResult.HitMovingObject);
							}
							tnk.TakeDamage (damage, owner);
							blowUp = true;
					}
				} else if (isPlayerBullet && !isShatter && parent.GetComponent<Bullet>()) {
					Hit (CollisionResult.HitBullet);
				}
			}
			if(rebound > 0){
				rebound --;
			}else{
				blowUp = true;
			}
			if(blowUp){
				BlowUp ();
			}
		}
	}

	void Hit(CollisionResult result){
		if (OnHit != null) {
			OnHit (result);
		}
	}

	float ClampAngle(float angle){
		
		if (Mathf.Abs(angle) > 180) {
			angle-=360*Mathf.Sign(angle);
		}
		
		return angle;
	}

	void BlowUp (){
		explosion.parent = null;
		explosion.gameObject.SetActive (true);

		if(clusters > 0){
			Vector3 tempEuler = tform.eulerAngles;
			// With 4 clusters they are 90 degrees apart; a random offset of 10 sends them out at
			// current yaw +10, +100, +190 and +280.
			float anglePart = 360f / clusters;
			Vector3 startEuler = tempEuler;
			startEuler.y += Random.Range(0f, 45f);
			for (int j = 0; j < clusters; j ++){				
				Instantiate(clusterPrefab, tform.position, Quaternion.Euler(startEuler.x, startEuler.y + anglePart*j, startEuler.z));
			}
		}

		Destroy (gameObject);
	}
}
