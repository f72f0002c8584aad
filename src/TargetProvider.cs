/*
 * Keeps one group's targets sorted by type and picks one for an AI shooter. AddTarget and
 * RemoveTarget maintain the lists and a running count, and OnAllTargetsDestroyed is raised when
 * the count reaches zero or below. GetTarget keeps or replaces the current target according to the
 * attacker's ChangeTarget mode and TypePriority. It only accepts targets with a clear horizontal
 * line of sight from the attacker.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TargetProvider : MonoBehaviour
{
    public delegate void allTargetsDestoyed();
    public event allTargetsDestoyed OnAllTargetsDestroyed;
    public int TargetsCount;

    private Dictionary<TargetType, List<Target>> _targetMap;
    private Dictionary<TargetType, List<Target>> targetMap
    {
        get
        {
            if (_targetMap == null)
            {
                _targetMap = new Dictionary<TargetType, List<Target>>();
            }
            return _targetMap;
        }
    }

    public void AddTarget(Target target)
    {
        TargetsCount++;
        TargetType type = target.Type;
        List<Target> list;
        if (!targetMap.ContainsKey(type))
        {
            list = new List<Target>();
            targetMap.Add(type, list);
        }
        else
        {
            list = targetMap[type];
        }
        list.Add(target);
    }

    public void RemoveTarget(Target target)
    {
        TargetType type = target.Type;

        if (targetMap.ContainsKey(type) && targetMap[type].Contains(target))
        {
            targetMap[type].Remove(target);
        }
        else
        {
            Debug.LogError("target.Transform not registered or already removed: " + target);
        }

        // The count drops on every call, and the event fires on each removal that leaves it at
        // zero or below.
        TargetsCount--;
        if (TargetsCount <= 0 && OnAllTargetsDestroyed != null)
        {
            OnAllTargetsDestroyed();
        }
    }

    public Target GetTarget(AttackerAI attacker, Target currentTarget)
    {
        // In NoChange mode, a current target that is still visible is kept outright.
        if (currentTarget != null
            && attacker.ChangeTarget == ChangeTarget.NoChange
            && IsRaycast(attacker.transform, currentTarget.transform))
        {
            return currentTarget;
        }
        foreach (TargetType key in attacker.TypePriority)
        {
            // In ChangeToBetter mode, the current target is kept only if no higher-priority type
            // has a visible target first. Example: with priority Tank, Base and a visible Base as
            // the current target, a visible Tank wins; otherwise the Base is kept.
            if (currentTarget != null
                && key == currentTarget.Type
                && attacker.ChangeTarget == ChangeTarget.ChangeToBetter
                && IsRaycast(attacker.transform, currentTarget.transform))
            {
                return currentTarget;
            }

            Target nextTarget = GetTarget(attacker, key);
            if (nextTarget != null)
            {
                return nextTarget;
            }
        }
        return null;
    }

    public Target GetTarget(AttackerAI attacker, TargetType targetType)
    {
        if (!targetMap.ContainsKey(targetType))
        {
            return null;
        }

        List<Target> targets = targetMap[targetType];

        // Returns the first visible target in registration order, not the nearest one.
        foreach (var target in targets)
        {
            if (IsRaycast(attacker.transform, target.transform))
            {
                return target;
            }
        }

        return null;
    }

    private bool IsRaycast(Transform from, Transform to)
    {
        Vector3 rayStart = from.position;
        Vector3 rayDirection = to.position - rayStart;
        // The ray starts at height 0.2 and its direction is flattened to the ground plane, so
        // differences in height are ignored.
        rayStart.y = 0.2f;
        rayDirection.y = 0f;

        RaycastHit hit;
        bool raycastHit = Physics.Raycast(rayStart, rayDirection, out hit);
        // The target counts as visible only when the first collider hit has the target's transform
        // as its root, so anything in between blocks it.
        bool result = raycastHit && hit.transform.root == to;
        return result;
    }
}
