/*
 * Steers a Moving component toward waypoints chosen by movement patterns, which are drawn by
 * weight from the current options. Each frame, Update stops the mover at its destination. After a
 * random interval it asks the current pattern for a new waypoint. Otherwise it replaces a missing
 * or exhausted pattern.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
[AddComponentMenu("Movement/MovingByPatterns")]
[RequireComponent(typeof(Moving))]
public class MovingByPatterns : MonoBehaviour
{
    public enum State
    {
        Moving,
        Waiting,
        NeedNewPattern,
        NeedNewOptions,
    }

    public Moving ThisMoving;
    public MovementPatternOptions CurrentOptions;
    public MovementPattern CurrentPattern;
    public State CurrentState = State.Waiting;
    public Vector3 CurrentDestination;


    /// <summary>
    /// navTime is the length of the current interval and navTimer counts seconds toward it. Both
    /// start at zero, so the first refresh fires on the second frame.
    /// </summary>
    float navTime;
    float navTimer;

    public float startNavTime = 3f;

    [ExecuteInEditMode]
    private void OnValidate()
    {
        if (ThisMoving == null)
        {
            ThisMoving = GetComponent<Moving>();
        }
    }

    void Awake()
    {
        ThisMoving = GetComponent<Moving>();
    }
         
    // Use this for initialization
    void Start()
    {
        if (CurrentOptions)
        {
            SetPattern(CurrentOptions.GetNextPattern(this, CurrentPattern));
                
            ChangeWaypoint();
                
            CurrentState = State.Moving;
        }
    }

    void ResetNavTime()
    {
        // With the default of 3, each interval lasts between 2 and 4 seconds.
        navTime = startNavTime + UnityEngine.Random.Range(-1f, 1f);
        navTimer = 0f;
    }

    protected void Update()
    {
        // Stop moving when reached the destination.
        if (CurrentState == State.Moving)
        {
               
            bool reached = !MovementPattern.IsFarEnough(ThisMoving.transform.position, CurrentDestination);

            if (reached)
            {
                ThisMoving.SetMovement(Vector3.zero);
                CurrentState = State.Waiting;
            }
        }
            
      

        bool changeMovement = false;
        // This timer runs in every state, so a waiting mover is also sent onward when it fires.
        if (navTimer > navTime)
        {
            changeMovement = true;
            ResetNavTime();
        }
        else
        {
            navTimer += Time.deltaTime;
        }

        if (changeMovement && CurrentPattern != null)
        {
            ChangeWaypoint();
            return;
        }

        bool needChange = false;
        needChange |= (CurrentPattern == null);
        // Asked only of a pattern there is; without options there is none to take.
        needChange = needChange || (!CurrentPattern.CanProvideDestination(this));

        // Without options, a missing pattern stays missing and this check runs again next frame.
        if (needChange && CurrentOptions)
        {
            SetPattern(CurrentOptions.GetNextPattern(this, CurrentPattern));
        }

    }

    #region API

    public void SetOptions(MovementPatternOptions newOptions)
    {
        if (newOptions == null)
        {
            throw new ArgumentNullException("Cannot set null options");
        }

        CurrentOptions = newOptions;
    }

    public void SetPattern(MovementPattern newPattern)
    {
        if (newPattern == null)
        {
            throw new ArgumentNullException("Cannot set null pattern");
        }

        CurrentPattern = newPattern;
        CurrentPattern.BeforeChangePattern(this);
    }

    public void RequestChangeWaypoint()
    {
        // CurrentOptions must already be set. The new pattern's BeforeChangePattern may replace
        // the options before the waypoint is taken.
        SetPattern(CurrentOptions.GetNextPattern(this, CurrentPattern));
        ChangeWaypoint();
    }

    void ChangeWaypoint()
    {
        CurrentDestination = CurrentPattern.GetNextDestination(this);
        CurrentState = State.Moving;
        // The velocity points straight at the destination at maxSpeed, scaled by frame time and by
        // 0.05.
        ThisMoving.GetComponent<Rigidbody>().velocity = (CurrentDestination - ThisMoving.transform.position).normalized
            * ThisMoving.maxSpeed * Time.deltaTime * 0.05f;
        Vector3 movementDirection = CurrentDestination - ThisMoving.transform.position;

        // Steering changes only when the destination is more than about 0.32 units away (a squared
        // distance of 0.1), which avoids normalizing a near-zero vector.
        if (movementDirection.sqrMagnitude > 0.1f)
        {
            ThisMoving.SetMovement(movementDirection.normalized);
        }

        // This needs an Attacker with a tankTower on the same object, because the tower is
        // re-aimed after every new waypoint.
        gameObject.GetComponent<Attacker>().tankTower.UpdateTowerRotation();
    }

    #endregion
}
