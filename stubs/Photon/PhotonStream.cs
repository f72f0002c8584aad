// Stands in for PUN's PhotonStream and PhotonMessageInfo: the values a serialized view writes and
// its remote copies read, and the message info that OnPhotonSerializeView and RPC methods may take.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
    readonly bool writing;
    readonly List<object> values;
    int next;

    internal PhotonStream(bool write, object[] received)
    {
        writing = write;
        values = received != null ? new List<object>(received) : new List<object>();
    }

    public bool isWriting
    {
        get { return writing; }
    }

    public void Serialize(ref Vector2 value)
    {
        Pass(ref value);
    }

    public void Serialize(ref Vector3 value)
    {
        Pass(ref value);
    }

    public void Serialize(ref Quaternion value)
    {
        Pass(ref value);
    }

    // Writing: adds the value. Reading: replaces it with the next one (kept if none is left).
    void Pass<T>(ref T value)
    {
        if (writing)
        {
            values.Add(value);
        }
        else if (next < values.Count)
        {
            object received = values[next++];
            if (received is T)
            {
                value = (T)received;
            }
            else
            {
                Debug.LogError("PhotonStream: expected a " + typeof(T).Name + ", read " + (received == null ? "null" : received.GetType().Name));
            }
        }
    }

    internal object[] ToArray()
    {
        return values.ToArray();
    }
}

/// <summary>
/// Who sent a message, and when, in PUN; nothing here, as no caller reads it.
/// </summary>
public class PhotonMessageInfo
{
    internal PhotonMessageInfo()
    {
    }
}
