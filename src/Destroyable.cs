/*
 * Tracks the hit points of a destructible object and broadcasts its life-cycle events. Damage
 * lowers HpCurrent, and at zero or below it raises OnDead with the attacker and destroys the
 * object through Die, which shows the explosion and plays its sound. Healing raises HpCurrent but
 * never above HpMax, and TakeHealingAndBoostMaxHp first lifts HpMax so the whole amount fits. The
 * _isAlive flag stops the death effects from running twice, including when the object is destroyed
 * some other way.
 */
using UnityEngine;

public class Destroyable : MonoBehaviour
{
    public delegate void DestroyableEvent();
	public delegate void Damaged(PhotonPlayer attacker);
	public delegate void Dead(PhotonPlayer attacker);
    public event Damaged OnDamaged;
	public event Dead OnDead;
    public event DestroyableEvent OnBorn;
    public event DestroyableEvent OnHealed;
    public event DestroyableEvent OnHealthChanged;
    public event DestroyableEvent OnMaxHealthChanged;

    private float _hpCurrent;
    public float HpCurrent
    {
        get
        {
            return _hpCurrent;
        }
        private set
        {
            _hpCurrent = value;
            if (OnHealthChanged != null)
            {
                OnHealthChanged();
            }
        }
    }

    /// <summary>
    /// Set in the Inspector. Awake copies it into HpCurrent as the starting health.
    /// </summary>
    public float _hpMax;
    public float HpMax
    {
        get
        {
            return _hpMax;
        }
        private set
        {
            _hpMax = value;
            if (OnMaxHealthChanged != null)
            {
                OnMaxHealthChanged();
            }
        }
    }

    [Range(0f, 1f)]
	public float reflection;
    public Transform explosion;
    public AudioClip explosionClip;

    private bool _isAlive = true;

    protected virtual void Awake()
    {
        HpCurrent = HpMax;
    }

    protected virtual void Start()
    {
        if (OnBorn != null)
        {
            OnBorn();
        }
    }

    protected virtual void OnDestroy()
    {
        // Reached only when the object is destroyed without Die having run first, since Die clears
        // _isAlive, and not during a level load. OnDead then gets a null attacker.
        if (!Application.isLoadingLevel && _isAlive)
        {
            // Unparenting the explosion keeps it alive after this object and its children are
            // destroyed.
            explosion.parent = null;
            explosion.gameObject.SetActive(true);
            if (UserSettings.SoundEnabled)
            {
                explosion.audio.PlayOneShot(explosionClip, UserSettings.SoundVolume);
            }
            _isAlive = false;
            if (OnDead != null)
            {
				OnDead(null);
            }
        }
    }
    protected virtual void OnApplicationQuit()
    {
        // Clearing the flag here stops OnDestroy from spawning explosions while the application
        // shuts down.
        _isAlive = false;
    }

	public virtual void TakeDamage(float damage, PhotonPlayer attacker)
    {
        if (_isAlive)
        {
            HpCurrent -= damage;
            if (OnDamaged != null)
            {
                OnDamaged(attacker);
            }

            if (HpCurrent <= 0)
            {
                // OnDead is raised before Die so listeners get the attacker. OnDestroy then skips
                // its own OnDead because Die has already cleared _isAlive.
                if (OnDead != null)
                {
                    OnDead(attacker);
                }
                Die();
            }
        }
    }

	public virtual void TakeHealing(float value)
    {
        // The lower bound is the current value, so a negative value never lowers health. Example:
        // HpCurrent 2, HpMax 5 and value 4 give 5. OnHealed fires even when nothing changed.
        HpCurrent = Mathf.Clamp(HpCurrent + value, HpCurrent, HpMax);
        if (OnHealed != null)
        {
            OnHealed();
        }
    }

	public virtual void TakeHealingAndBoostMaxHp(float value)
    {
        if (value < 0)
        {
            Debug.LogError("Cannot buff hp for negative value");
            value = 0;
        }

        // Example: HpCurrent 4, HpMax 5 and value 3 raise HpMax to 7, and then TakeHealing sets
        // HpCurrent to 7.
        if (HpCurrent + value > HpMax)
        {
            HpMax = HpCurrent + value;
        }
        TakeHealing(value);
    }

    private void Die()
    {
        if (!_isAlive)
        {
            return;
        }
        explosion.parent = null;
        explosion.gameObject.SetActive(true);
        if (UserSettings.SoundEnabled)
        {
            explosion.audio.PlayOneShot(explosionClip, UserSettings.SoundVolume);
        }
        _isAlive = false;
        Destroy(gameObject);
    }
}
