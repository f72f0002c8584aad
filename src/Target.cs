/*
 * Marks an object as a team target and reports its life cycle to TargetManager. When the required
 * Destroyable is born, the target is registered and OnTargetReady fires. When it dies, it is
 * registered as dead along with the killer, who may be null.
 */
using UnityEngine;

[RequireComponent(typeof(Destroyable)), DisallowMultipleComponent]
public class Target : MonoBehaviour
{
    public Team Team;
    public TargetType Type;

	public delegate void targetReady();
	public event targetReady OnTargetReady;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        Destroyable D = GetComponent<Destroyable>();
        if (D)
        {
            // Hooked in Awake so the handler is in place when Destroyable raises OnBorn from its
            // Start.
            D.OnBorn += Destroyable_OnBorn;
            D.OnDead += Destroyable_OnDead;
        }
    }

    public void Destroyable_OnBorn()
    {
        if (TargetManager.Instance)
        {
            TargetManager.Instance.RegisterBorn(this);
        }

		if (OnTargetReady != null)
		{
			OnTargetReady();
		}
    }
	public void Destroyable_OnDead(PhotonPlayer killer)
    {
        if (TargetManager.Instance != null)
        {
            TargetManager.Instance.RegisterDead(this, killer);
        }
    }
}
