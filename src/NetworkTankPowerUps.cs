/*
 * The owning client reads its purchased power-ups from PUController and broadcasts them by RPC to
 * all clients. Every copy of this tank, its own included, then applies the same set through
 * SetPowerUps.
 */
using UnityEngine;

public class NetworkTankPowerUps : TankPowerUps {

	// Use this for initialization
	void Awake () {
		PhotonView pv = GetComponent<PhotonView> ();
		if (pv.isMine) {
			PUController puc = PUController.Instance;
			pv.RPC ("NetworkSetPowerUps", PhotonTargets.All, 
			        puc.PU_BouncyBullets, puc.PU_SniperBullets, puc.PU_HeavyBullets, puc.PU_ClusterBullets,
			        puc.PU_Health, puc.PU_Speed, puc.PU_Fire, puc.PU_Reflection);
		}
	}

	[RPC]
	void NetworkSetPowerUps(bool pu_BouncyBullets, bool pu_SniperBullets, bool pu_HeavyBullets, bool pu_ClusterBullets, 
	                        bool pu_Health, bool pu_Speed, bool pu_Fire, bool pu_Reflection){
		// RPC and call arguments are positional, so their order must match the parameter list.
		SetPowerUps (pu_BouncyBullets, pu_SniperBullets, pu_HeavyBullets, pu_ClusterBullets,
		             pu_Health, pu_Speed, pu_Fire, pu_Reflection);
	}
}
