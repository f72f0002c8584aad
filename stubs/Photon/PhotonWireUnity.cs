// Stands in for Photon's serialization of Unity types: the engine values (vectors, rotations,
// players by actor number) that RPC arguments and serialized views carry over the wire.
using System.IO;
using UnityEngine;

internal static partial class PhotonWire
{
    const byte TagVector2 = 20;
    const byte TagVector3 = 21;
    const byte TagQuaternion = 22;
    const byte TagPlayer = 23;

    /// <summary>
    /// The tags are this stub's own; PUN registers these four types as Photon custom types under
    /// codes of its own.
    /// </summary>
    private static partial bool WriteExtra(BinaryWriter writer, object value)
    {
        if (value is Vector2)
        {
            Vector2 v = (Vector2)value;
            writer.Write(TagVector2);
            writer.Write(v.x);
            writer.Write(v.y);
            return true;
        }
        if (value is Vector3)
        {
            Vector3 v = (Vector3)value;
            writer.Write(TagVector3);
            writer.Write(v.x);
            writer.Write(v.y);
            writer.Write(v.z);
            return true;
        }
        if (value is Quaternion)
        {
            Quaternion q = (Quaternion)value;
            writer.Write(TagQuaternion);
            writer.Write(q.x);
            writer.Write(q.y);
            writer.Write(q.z);
            writer.Write(q.w);
            return true;
        }
        if (value is PhotonPlayer)
        {
            writer.Write(TagPlayer);
            writer.Write(((PhotonPlayer)value).ID);
            return true;
        }
        return false;
    }

    private static partial object ReadExtra(byte tag, BinaryReader reader)
    {
        switch (tag)
        {
            case TagVector2:
                return new Vector2(reader.ReadSingle(), reader.ReadSingle());
            case TagVector3:
                return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            case TagQuaternion:
                return new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            case TagPlayer:
                // Resolved against the current room: the same object as PhotonNetwork.playerList holds.
                return PhotonNetwork.PlayerForWire(reader.ReadInt32());
            default:
                throw new IOException("unknown value tag " + tag);
        }
    }
}
