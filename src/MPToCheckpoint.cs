/*
 * Supplies one fixed destination at the checkpoint's position, with the height set to 0.5. It
 * offers that destination only while the mover is away from it. When it becomes active, it can
 * switch the mover to this object's pattern options.
 */
using UnityEngine;

[RequireComponent(typeof(Checkpoint))]
public class MPToCheckpoint : MovementPattern
{
    public Checkpoint Checkpoint;

    public Vector3 ThisDestination;
    Vector3 position;

    public void Awake()
    {
        Checkpoint = GetComponent<Checkpoint>();
        ThisDestination = Checkpoint.transform.position;
        ThisDestination.y = 0.5f;
        Debug.Log(this + " made a waypoint " + ThisDestination);
    }

    [ExecuteInEditMode]
    protected override void OnValidate()
    {
        base.OnValidate();

        if (Checkpoint == null)
        {
            Checkpoint = GetComponent<Checkpoint>();
        }

    }

    public override bool CanProvideDestination(MovingByPatterns requester)
    {
        // This check fails once the squared distance drops below 0.1, so reaching the checkpoint
        // makes the mover draw another pattern.
        return MovementPattern.IsFarEnough(ThisDestination, requester.ThisMoving.transform.position);
    }

    public override Vector3 GetNextDestination(MovingByPatterns requester)
    {
        return ThisDestination;
    }

    public override void BeforeChangePattern(MovingByPatterns requester)
    {
        // If this object has no options of its own, the mover keeps its current ones.
        if (PatternOptions != null)
        {
            requester.SetOptions(PatternOptions);
        }
    }
}
