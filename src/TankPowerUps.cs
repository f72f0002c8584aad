/*
 * Copies eight power-up flags from PUController.Instance in Awake and raises OnPowerUpsInited once
 * all of them are set. TankPlayer reacts to the health, speed, fire and reflection flags, and
 * TankTower passes the four bullet flags to each bullet.
 */
using UnityEngine;

public class TankPowerUps : MonoBehaviour
{
	// флаги
	public bool PU_BouncyBullets;
	public bool PU_SniperBullets;
	public bool PU_HeavyBullets;
	public bool PU_ClusterBullets;
	public bool PU_Health;
	public bool PU_Speed;
	public bool PU_Fire;
	public bool PU_Reflection;

	public delegate void powerUpsInited();	// событие
	public event powerUpsInited OnPowerUpsInited;

	/// <summary>
	/// PUController.Instance must exist in Awake, and listeners must subscribe before this runs to
	/// receive the event.
	/// </summary>
	void Awake()
	{
		// получить из контроллера
		PUController puc = PUController.Instance;

		// The arguments are positional bools, so their order must match SetPowerUps.
		SetPowerUps(	puc.PU_BouncyBullets,
						puc.PU_SniperBullets,
						puc.PU_HeavyBullets,
						puc.PU_ClusterBullets,
						puc.PU_Health,
						puc.PU_Speed,
						puc.PU_Fire,
						puc.PU_Reflection);
	}

	// установка усилителей
	protected void SetPowerUps(	bool pu_BouncyBullets,
								bool pu_SniperBullets,
								bool pu_HeavyBullets,
								bool pu_ClusterBullets,
								bool pu_Health,
								bool pu_Speed,
								bool pu_Fire,
								bool pu_Reflection	)
	{
		// флаги
		PU_BouncyBullets = pu_BouncyBullets;
		PU_SniperBullets = pu_SniperBullets;
		PU_HeavyBullets = pu_HeavyBullets;
		PU_ClusterBullets = pu_ClusterBullets;
		PU_Health = pu_Health;
		PU_Speed = pu_Speed;
		PU_Fire = pu_Fire;
		PU_Reflection = pu_Reflection;

		// The event is raised only after every flag is assigned, so handlers see the complete set.
		if (OnPowerUpsInited != null)
			OnPowerUpsInited();
	}
}
