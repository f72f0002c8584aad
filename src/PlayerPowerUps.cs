/*
 * Offline counterpart that applies the PUController power-ups to a tank in Start. The flags are
 * copied in, then applied in turn: health and reflection on the Destroyable, a fixed cooldown
 * limit on the AttackerPlayer, a changed and hidden copy of the tower's bullet prefab, and a speed
 * increase on Moving. OnPowerUpsReady fires after that.
 */
using UnityEngine;

public class PlayerPowerUps : MonoBehaviour
{
    public bool PU_BouncyBullets;
    public bool PU_SniperBullets;
    public bool PU_HeavyBullets;
    public bool PU_ClusterBullets;
    public bool PU_Health;
    public bool PU_Speed;
    public bool PU_Fire;
    public bool PU_Reflection;

    public delegate void PowerUpsReady();
    public event PowerUpsReady OnPowerUpsReady;
    
    protected virtual void Start()
    {
            SetPowerUps(PUController.Instance.powerUps);
        ApplyPowerUps();
    }

    protected void SetPowerUps(PUController.PowerUps powerUps)
    {
        PU_BouncyBullets = powerUps.PU_BouncyBullets;
        PU_SniperBullets = powerUps.PU_SniperBullets;
        PU_HeavyBullets = powerUps.PU_HeavyBullets;
        PU_ClusterBullets = powerUps.PU_ClusterBullets;
        PU_Health = powerUps.PU_Health;
        PU_Speed = powerUps.PU_Speed;
        PU_Fire = powerUps.PU_Fire;
        PU_Reflection = powerUps.PU_Reflection;
    }

    protected void ApplyPowerUps()
    {
        Destroyable d = GetComponent<Destroyable>();
        if (d)
        {
            if (PU_Health)
            {
                d.TakeHealingAndBoostMaxHp(3f);
            }
            if (PU_Reflection)
            {
                // Range limits the value only in the Inspector, so a starting value above 0.5 ends
                // above 1.
                d.reflection += 0.5f;
            }
        }

        AttackerPlayer ap = GetComponent<AttackerPlayer>();
        if (ap)
        {
            if (PU_Fire)
            {
                ap.cooldownTime = 2f;
            }
            // The tower is found among the children here, not read from ap.tankTower.
            TankTower tt = ap.GetComponentInChildren<TankTower>();

            GameObject bulletPrefab = (GameObject)Instantiate(tt.bulletPrefab, Vector3.forward, Quaternion.identity);
            Bullet b = bulletPrefab.GetComponent<Bullet>();

            int scaleFactor = 1;
            // Adds one rebound to whatever the prefab already had.
            if (PU_BouncyBullets) b.rebound++;
            if (PU_ClusterBullets)
            {
                scaleFactor++;
                b.clusters = 4;
            }
            if (PU_HeavyBullets)
            {
                scaleFactor++;
                b.bulletSpeed *= 0.8f;
                b.damage = 2f;
            }
            if (PU_SniperBullets)
            {
                b.bulletSpeed *= 3f;
            }

            if (scaleFactor > 1)
            {
                b.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            }

            // Deactivated so the copy stays a hidden template that the tower instantiates from.
            b.gameObject.SetActive(false);
            tt.bulletPrefab = bulletPrefab;
        }

        Moving m = GetComponent<Moving>();
        if (m && PU_Speed)
        {
            // Multiplies the current value, so for example a maxSpeed of 10 becomes 13.
            m.maxSpeed *= 1.3f;
        }
    
        if (OnPowerUpsReady != null)
        {
            OnPowerUpsReady();
        }
    }
}
