// Stands in for PUN's PhotonStream and PhotonMessageInfo: the values a serialized view writes and
// its remote copies read, and who sent a message when.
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

    public bool isReading
    {
        get { return !writing; }
    }

    /// <summary>
    /// Number of values in the stream.
    /// </summary>
    public int Count
    {
        get { return values.Count; }
    }

    public void SendNext(object obj)
    {
        if (!writing)
        {
            Debug.LogError("PhotonStream.SendNext on a reading stream");
            return;
        }
        values.Add(obj);
    }

    /// <summary>
    /// The next value; null when none is left.
    /// </summary>
    public object ReceiveNext()
    {
        if (writing)
        {
            Debug.LogError("PhotonStream.ReceiveNext on a writing stream");
            return null;
        }
        return next < values.Count ? values[next++] : null;
    }

    public void Serialize(ref bool value)
    {
        Pass(ref value);
    }

    public void Serialize(ref int value)
    {
        Pass(ref value);
    }

    public void Serialize(ref float value)
    {
        Pass(ref value);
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

public class PhotonMessageInfo
{
    internal PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view)
    {
        this.sender = sender;
        this.timestamp = timestamp;
        photonView = view;
    }

    public PhotonPlayer sender { get; private set; }

    public PhotonView photonView { get; private set; }

    /// <summary>
    /// Server time in seconds when it was sent.
    /// </summary>
    public double timestamp { get; private set; }

    public override string ToString()
    {
        return "[PhotonMessageInfo " + sender + " view " + (photonView != null ? photonView.viewID : 0) + " at " + timestamp.ToString("0.000") + "]";
    }
}
