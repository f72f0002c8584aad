/*
 * Base for anything that fires a tank tower. Shot passes a target point to the tower and plays the
 * shot sound when the user settings allow it. Each bullet the tower reports is raised again
 * through OnShot, so subclasses and other listeners can tag it.
 */
using UnityEngine;
using RENLEZA;

public class Attacker : MonoBehaviour
{
    public float shotDelay;
    protected float shotTimer;

    public TankTower tankTower;
    public AudioClip shotClip;

    protected DynamicSettings ds;

    public delegate void shot(GameObject bulllet);
    public event shot OnShot;

    protected virtual void Awake()
    {
        ds = DynamicSettings.instance;
    }

    protected virtual void Start()
    {
        // The subscription happens in Start, not Awake, so tankTower must be assigned before the
        // first frame.
        tankTower.OnShot += new TankTower.shot(tankTower_OnShot);
    }

    private void tankTower_OnShot(GameObject bulllet)
    {
        if (OnShot != null)
        {
            OnShot(bulllet);
        }
    }

    protected virtual void Update()
    {
    }

    public void Shot(Vector3 shotDirection)
    {
        tankTower.Shot(shotDirection);
        if (UserSettings.SoundEnabled)
        {
            audio.PlayOneShot(shotClip, UserSettings.SoundVolume);
        }
    }
}
