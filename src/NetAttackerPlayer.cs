/*
 * Networked version of the player shooter. Only the locally owned instance reads input and runs
 * the reload and overheat timers, while every instance turns its tower. When the owner is online,
 * its shot is broadcast as the NetShot RPC so every client fires. When offline, the shot is fired
 * locally. On every client, each bullet fired is stamped with this tank's Photon owner through the
 * OnShot event.
 */
using UnityEngine;

public class NetAttackerPlayer : Attacker
{
	public float cooldownTime;
	public float cooldownInc;
	private float cooldownTimer;
	private bool cooldown;

	public SmartButton shotButton;
	public Camera gameCamera;

	private PlayerHost host;

	protected override void Start()
	{
		base.Start();
		host = GetComponent<PlayerHost>();

		// Only the owner gets the shared button and camera. Copies owned elsewhere never read
		// input.
		if (host.isMine)
		{
			SetPlayerControls();
		}

		// This is subscribed on every client, so copies that fire through NetShot also tag their
		// bullets.
		OnShot += NetAttackerPlayer_OnShot;
	}

	private void NetAttackerPlayer_OnShot(GameObject bulllet)
	{
		Bullet b = bulllet.GetComponent<Bullet>();
		b.owner = host.photonView.owner;
	}

	protected override void Update()
	{
		base.Update();

		if (host.isMine)
		{
			if (shotTimer < shotDelay)
			{
				shotTimer += ds.dTime;
			}

			if (cooldownTimer > 0)
			{
				cooldownTimer -= ds.dTime;
			}
			else
			{
				cooldown = false;
			}

			GetInputs();
		}

		tankTower.UpdateTowerRotation();
	}

	private void SetPlayerControls()
	{
		shotButton = PlayerControls.Instance.shotButton;
		gameCamera = PlayerControls.Instance.GameCamera;
	}

	private void GetInputs()
	{
		if (shotButton.buttonState == SmartButton.ButtonState.Down)
		{
			Vector3 shotPoint;

			if (ds.isEditor)
			{
				shotPoint = Input.mousePosition;
			}
			else
			{
				Touch t = shotButton.GetTouch(0);
				shotPoint = new Vector3(t.position.x, t.position.y, 0);
			}

			Ray ray = gameCamera.ScreenPointToRay(shotPoint);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				Shoot(hit.point);
			}
		}
	}

	private void Shoot(Vector3 shotDirection)
	{
		if (!cooldown && (shotTimer >= shotDelay))
		{
			if (host.rpc)
			{
				// AllViaServer routes the call through the server and back to the sender too, so
				// the owner also fires inside NetShot and does not call Shot directly.
				host.photonView.RPC("NetShot", PhotonTargets.AllViaServer, shotDirection);
			}
			else
			{
				Shot(shotDirection);
			}
			// The timers change at once on the owner, without waiting for the RPC to arrive.
			shotTimer = 0;
			cooldownTimer += cooldownInc;
		}

		if (cooldownTimer > cooldownTime)
		{
			cooldown = true;
		}
	}

	[RPC]
	private void NetShot(Vector3 shotDirection)
	{
		Shot(shotDirection);
	}

}
