/*
 * Drives a computer-controlled shooter. Update counts shotTimer up by the scaled frame time, and
 * once it reaches shotDelay it makes one shot attempt and resets the timer. An attempt asks the
 * team's TargetProvider for a target and fires at it with random horizontal spread. When no target
 * is found it sometimes fires near its own position, and otherwise it does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Target))] 
public class AttackerAI : Attacker {

    public Target target;
    public float shotSpread;
    public ChangeTarget ChangeTarget;
    private TargetProvider targetProvider;
    public TargetType[] TypePriority = new TargetType[] { TargetType.Tank, TargetType.Base };

    protected override void Start()
    {
        base.Start();
        Team team = GetComponent<Target>().Team;
        // The provider is looked up by this object's own Team, read from the required Target
        // component.
        targetProvider = TargetManager.Instance.GetProvider(team);
    }

    protected override void Update()
    {
        base.Update();
        if (shotTimer < shotDelay)
        {
            shotTimer += ds.dTime;
        }
        else
        {
            AttemptShot();
            shotTimer = 0;
        }
    }

    private void AttemptShot()
    {
        if (shotTimer >= shotDelay)
        {
            // A coin at or below 0.1 skips the attempt. With no target found, only a coin above
            // 0.7 fires, at a point around this tank itself.
            float coin = Random.Range(0f, 1f);
            if (coin > 0.1f)
            {
                target = targetProvider.GetTarget(this, target);
                if (target)
                {
                    // The spread moves x and z each by up to shotSpread. For example, a shotSpread
                    // of 2 gives a point within 2 units of the target on each axis.
                    Shot(
                        target.transform.position +
                        new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)) * shotSpread
                        );
                }
                else if (coin > 0.7f)
                {
                    Shot(
                        transform.position +
                        new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)) * shotSpread
                        );
                }
            }
            else
            {
                shotTimer--;
            }
        }
    }
}
