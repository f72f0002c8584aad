/*
 * Network-aware hit points. The local owner vibrates on damage and, when offline, applies the
 * damage directly. Online, the owner broadcasts NetTakeDamage to all clients, and each of them
 * runs the base damage logic. Calls on copies owned elsewhere do nothing. Health pickups reported
 * by PlayerHost heal the tank and can raise its max health.
 */
using System.Linq;
using UnityEngine;

public class NetDestroyable : Destroyable
{
	private PlayerHost host;

	protected override void Start()
	{
		base.Start();

		host = GetComponent<PlayerHost>();
		host.OnCatchHealth += host_OnCatchHealth;
	}

	private void host_OnCatchHealth(int value)
	{
		TakeHealingAndBoostMaxHp(value);
	}

	public override void TakeDamage(float damage, PhotonPlayer attacker)
	{
		if (host.isMine)
		{
            Vibrate();
			if (!host.online)
			{
				base.TakeDamage(damage, attacker);
			}
		}
		if (host.rpc)
		{
			host.photonView.RPC("NetTakeDamage", PhotonTargets.All, damage, attacker);
		}
	}

	[RPC]
	private void NetTakeDamage(float damage, PhotonPlayer attacker)
	{
		base.TakeDamage(damage, attacker);
	}

    private void Vibrate()
    {
        if (host.isMine && VibrationManager.HasVibrator())
        {
            VibrationManager.Vibrate(100);
        }
    }
}
