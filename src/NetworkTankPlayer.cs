/*
 * Networked tank. The owning client reads joystick or editor input and fires by raycasting the
 * touch point and broadcasting an RPC. It streams position, rotation and move input to the other
 * clients, which drive their copy with that input and ease it toward the received pose. Power-ups
 * announced through tankPowerUps adjust health, speed, fire rate and reflection, and a heat
 * counter limits rapid fire.
 */
using UnityEngine;

public class NetworkTankPlayer : Tank {
	
	public float cooldownTime;
	public float cooldownInc;
	private float cooldownTimer;
	private bool cooldown;
	
	public TankPowerUps tankPowerUps;
	
	//Input Vars
	private JoystickControl joystick;
	private SmartButton ShotButton;
	private Camera gameCamera;	
	private Vector2 moveInput;
	
	PhotonView photonView;
	bool isMine;

	protected override void Awake ()
	{
		base.Awake ();
		tankPowerUps.OnPowerUpsInited += tankPowerUps_OnPowerUpsInited;
	}

	void tankPowerUps_OnPowerUpsInited ()
	{
		if(tankPowerUps.PU_Health){
			hpCur += 3f;
		}
		if(tankPowerUps.PU_Speed){
			maxSpeed *= 1.3f;
		}
		if(tankPowerUps.PU_Fire){
			cooldownTime = 2.0f;
		}
		if(tankPowerUps.PU_Reflection){
			reflection += 0.5f;
		}
	}
	
	protected override void Start () {
		base.Start ();
		photonView = GetComponent<PhotonView> ();
		isMine = photonView.isMine;
		if(isMine){
			SetPlayerControls();
		}
	}

	void SetPlayerControls(){
		joystick = PlayerControls.Instance.joystick;
		ShotButton = PlayerControls.Instance.shotButton;
		gameCamera = PlayerControls.Instance.GameCamera;
	}

	protected override void Update () {
		base.Update ();


		tankTower.UpdateTowerRotation ();
		
		// Heat drains by frame time; once the tank is overheated, firing resumes only after the
		// timer is fully back to zero.
		if(cooldownTimer>0){
			cooldownTimer-=ds.dTime;
		}else if(cooldownTimer <= 0){
			cooldown = false;
		}
		if(isMine){
			GetInputs ();
		}
		// This runs on every copy, so remote tanks move from the moveInput they receive.
		SetMovement (new Vector3(moveInput.x, 0, moveInput.y));
	}
	void GetInputs(){


		if(Application.isEditor){
			
			moveInput = new Vector2(Input.GetAxis ("Horizontal"), Input.GetAxis ("Vertical"));
		}else{
			
			// The joystick position is doubled and then clamped, so half deflection already gives
			// full input: 0.3 becomes 0.6, 0.7 becomes 1.
			moveInput = new Vector2(Mathf.Clamp(joystick.joyPosition.x*2, -1, 1),
			                        Mathf.Clamp(joystick.joyPosition.y*2, -1, 1));
		}
		
		if(ShotButton.buttonState == SmartButton.ButtonState.Down){
			Vector3 touchPos;
			if(Application.isEditor){
				touchPos = Input.mousePosition;
			}else{
				Touch touch = ShotButton.GetTouch(0);
				touchPos = new Vector3(touch.position.x, touch.position.y, 0);				
			}
			Ray ray = gameCamera.ScreenPointToRay (touchPos);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit)){
				// AllViaServer makes every client, the sender included, run NetworkShot at the hit
				// point in the order the server relays it.
				photonView.RPC ("NetworkShot", PhotonTargets.AllViaServer, hit.point);
			}
			
		}
		
		
	}
	public override void TakeDamage (float damage)
	{
		base.TakeDamage (damage);
		// Destroy in the base call takes effect at the end of the frame, so this check still runs
		// on a killed tank.
		if(hpCur <= 0){
			CTController.Instance.PlayerKilled();
		}
		if(isMine){
			if(VibrationManager.HasVibrator()){
				VibrationManager.Vibrate(100);
			}
		}
	}
	
	
	public override void Shot (Vector3 shotDirection)
	{
		// Each call that passes the check adds cooldownInc heat. With cooldownInc 0.5 and
		// cooldownTime 2 and no drain, the fifth shot raises heat to 2.5 and blocks the following
		// ones.
		if(!cooldown){
			base.Shot (shotDirection);
			cooldownTimer += cooldownInc;
		}
		if(cooldownTimer > cooldownTime){
			cooldown = true;
		}
	}


	[RPC]
	public void NetworkShot(Vector3 dir){
		Vector3 dir1 = dir;
		Shot (dir1);
	}


	public void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info ) {
		if (stream.isWriting) {
			
			// We own this player: send the others our data
			Vector3 pos = tform.position;
			Quaternion rot = tform.rotation;
			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
			// Writing and reading must use the same order: position, rotation, then moveInput.
			stream.Serialize (ref moveInput);
			
		}
		else {
			// Network player, receive data
			Vector3 pos = Vector3.zero;
			Quaternion rot = Quaternion.identity;
			
			stream.Serialize (ref pos);
			stream.Serialize (ref rot);
			stream.Serialize (ref moveInput);
			
			// Each message moves the remote copy only part of the way to the received pose, which
			// smooths corrections.
			tform.position = Vector3.Lerp (tform.position, pos, ds.dTime * 5);
			tform.rotation = Quaternion.Lerp (tform.rotation, rot, ds.dTime * 5);
		} 
	}
}
