using UnityEngine;

/// <summary>
/// Provides the ability to generate and set the waypoints of AI bots.
/// </summary>
[DisallowMultipleComponent]
public abstract class MovementPattern : MonoBehaviour
{
    /// <summary>
    /// Compared with a squared length, so the real distance threshold is about 0.32 units.
    /// </summary>
    protected const float minDistance = 0.1f;

    public MovementPatternOptions PatternOptions;

    [ExecuteInEditMode]
    protected virtual void OnValidate()
    {
        if (PatternOptions == null)
        {
            PatternOptions = GetComponent<MovementPatternOptions>();
        }
    }

    /// <summary>
    /// Uses sqrMagnitude to avoid a square root; true when the points are at least sqrt(0.1) apart.
    /// </summary>
    public static bool IsFarEnough(Vector3 from, Vector3 to)
    {
        Vector3 diff = from - to;
        bool result = diff.sqrMagnitude >= minDistance;

        return result;
    }

    /// <summary>
    /// Can this pattern provide the next destination?
    /// </summary>
    /// <param name="requester"></param>
    /// <returns></returns>
    public abstract bool CanProvideDestination(MovingByPatterns requester);

    /// <summary>
    /// Gets a new destination for the AI Bot.
    /// </summary>
    public abstract Vector3 GetNextDestination(MovingByPatterns moving);

    /// <summary>
    /// Called when the pattern has started to be used.
    /// </summary>
    public virtual void BeforeChangePattern(MovingByPatterns requester)
    {
    }
    
}
