// Stand-in for NGUI's EventDelegate: a callback, or a method named on a MonoBehaviour, run on demand.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly MonoBehaviour target;
    private readonly string methodName;
    private readonly Callback callback;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    public void Execute()
    {
        if (callback != null)
        {
            callback();
            return;
        }

        // Unity's == is false for a destroyed object, so a dead target is skipped.
        if (target == null || string.IsNullOrEmpty(methodName))
        {
            return;
        }

        MethodInfo method = FindMethod(target.GetType(), methodName);
        if (method == null)
        {
            Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + "()");
            return;
        }
        method.Invoke(target, null);
    }

    // Runs every delegate in the list; the list may be changed by the delegates while this runs.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in list.ToArray())
        {
            if (del != null)
            {
                del.Execute();
            }
        }
    }

    // Looks up a parameterless instance method, public or not, declared on the type or a base type.
    private static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo method = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
            if (method != null)
            {
                return method;
            }
        }
        return null;
    }

    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        if (other == null)
        {
            return false;
        }
        if (callback != null || other.callback != null)
        {
            return callback == other.callback;
        }
        return ReferenceEquals(target, other.target) && methodName == other.methodName;
    }

    public override int GetHashCode()
    {
        if (callback != null)
        {
            return callback.GetHashCode();
        }
        int hash = ReferenceEquals(target, null) ? 0 : target.GetHashCode();
        return hash * 31 + (methodName != null ? methodName.GetHashCode() : 0);
    }
}
