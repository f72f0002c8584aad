/*
 * Base tank behaviour shared by subclasses. SetMovement stores a direction and turns the hull, and
 * FixedUpdate pushes the rigidbody along it. Shot fires through the tower once shotDelay has
 * passed, and TakeDamage explodes and destroys the tank at zero health.
 */
using UnityEngine;

public class Tank : MonoBehaviour {

	public float maxSpeed;
	protected Vector3 moveDirection;

	public float hpMax;
	public float hpCur;

	//Поворот корпуса через директор
	public Transform directorTform;	
	public TankTower tankTower;
	public Transform explosion;

	public float shotDelay;
	protected float shotTimer;

	protected Transform tform;
	protected Rigidbody rbody;

	public AudioClip shotClip;
	public AudioClip explosionClip;

	public float reflection;

	protected DynamicSettings ds;

	private float mv;

	protected virtual void Awake () {
		tform = transform;
		rbody = rigidbody;
		hpCur = hpMax;
		// Mass is read only here; maxSpeed is read each step, so a speed power-up counts.
		mv = rbody.mass;
		ds = DynamicSettings.Instance;
	}

	protected virtual void Start () {
		
	}

	protected virtual void Update () {
		// The timer stops growing once it reaches shotDelay, so waiting cannot build up extra
		// shots.
		if (shotTimer < shotDelay) {
			shotTimer+=ds.dTime;		
		}
	}
	protected virtual void FixedUpdate () {
		Move ();
	}


	public virtual void Shot (Vector3 shotDirection){
		if (shotTimer >= shotDelay) {
			tankTower.Shot(shotDirection);
			shotTimer = 0;
			if(UserSettings.SoundEnabled){
				audio.PlayOneShot(shotClip, UserSettings.SoundVolume);
			}

		}
	}
	public virtual void TakeDamage(float damage){
		hpCur -= damage;

		if (hpCur	<= 0) {
			// The explosion is detached so it survives the tank's Destroy.
			explosion.parent = null;
			explosion.gameObject.SetActive(true);
			if(UserSettings.SoundEnabled){
				explosion.audio.PlayOneShot(explosionClip, UserSettings.SoundVolume);
			}
			Destroy(gameObject);
		}
	}

	 public virtual void SetMovement(Vector3 direction){
		moveDirection = direction;
		// A zero direction keeps the current facing; otherwise the director object works out the
		// look rotation and the hull copies it.
		if (direction != Vector3.zero) {
			directorTform.LookAt (tform.position + moveDirection);
			tform.rotation = directorTform.rotation;
		}
	}
	
	void Move(){

		// The force is scaled by the stored mass, so acceleration depends on maxSpeed and
		// ds.fdTime rather than on the rigidbody's weight.
		rbody.AddForce (moveDirection*maxSpeed*mv*ds.fdTime, ForceMode.Force);
	}
}
