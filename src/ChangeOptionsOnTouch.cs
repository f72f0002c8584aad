/*
 * When a collider enters this trigger, the MovingByPatterns on that collider's root object, if it
 * has one, takes this object's pattern options.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(MovementPatternOptions))]
public class ChangeOptionsOnTouch : MonoBehaviour
{
    public MovementPatternOptions Options;

    [ExecuteInEditMode]
    private void OnValidate()
    {
        if (Options == null)
        {
            Options = GetComponent<MovementPatternOptions>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Looking on the root lets a hit on any child collider reach the mover.
        MovingByPatterns mvp = other.transform.root.GetComponent<MovingByPatterns>();

        if (mvp != null)
        {
            mvp.SetOptions(Options);
            // It then picks a new pattern and waypoint right away instead of waiting for its
            // timer.
            mvp.RequestChangeWaypoint();
        }
    }
}
