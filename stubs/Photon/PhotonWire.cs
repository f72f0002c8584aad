// Stands in for Photon's wire protocol: the message types and the binary encoding spoken between
// PhotonClient and PhotonServer (length-prefixed frames over TCP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ExitGames.Client.Photon;

/// <summary>
/// Message types. Client-to-server requests, server-to-client replies and events, and the status
/// messages a PhotonClient puts in its own queue. The comments give the arguments.
/// </summary>
public enum PhotonOp : byte
{
    // Client to server.
    /// <summary>gameVersion string. Answered by Welcome.</summary>
    Hello = 1,
    /// <summary>playerName string, playerProps Hashtable. Answered by JoinedRoom or JoinFailed.</summary>
    JoinRandom = 2,
    /// <summary>roomName string, open bool, visible bool, maxPlayers int (0: no limit), playerName string,
    /// playerProps Hashtable. Joins the room, creating it when there is none. Answered by JoinedRoom or JoinFailed.</summary>
    JoinOrCreate = 4,
    /// <summary>changes Hashtable (a null value removes the key). Everyone in the room gets RoomProps.</summary>
    SetRoomProps = 6,
    /// <summary>actor int, changes Hashtable. Everyone in the room gets PlayerProps.</summary>
    SetPlayerProps = 7,
    /// <summary>flag string ("open" or "visible"), value bool. Everyone in the room gets RoomFlags.</summary>
    SetRoomFlag = 8,
    /// <summary>actor int. Master client only: the server closes that player's connection.</summary>
    Kick = 9,
    /// <summary>target byte (a PhotonEventTarget), cache bool (kept for players who join later), payload byte[].</summary>
    Event = 10,

    // Server to client.
    /// <summary>No arguments.</summary>
    Welcome = 20,
    /// <summary>created bool, roomName string, open bool, visible bool, maxPlayers int, roomProps Hashtable,
    /// yourActor int, masterActor int, players object[] of object[] {actor int, name string, props Hashtable}.
    /// The room's cached events follow as EventFrom messages.</summary>
    JoinedRoom = 21,
    /// <summary>request byte (the PhotonOp that failed), reason string.</summary>
    JoinFailed = 22,
    /// <summary>actor int, name string, props Hashtable.</summary>
    PlayerJoined = 24,
    /// <summary>actor int, masterActor int (after the leave).</summary>
    PlayerLeft = 25,
    /// <summary>changes Hashtable.</summary>
    RoomProps = 26,
    /// <summary>actor int, changes Hashtable.</summary>
    PlayerProps = 27,
    /// <summary>open bool, visible bool.</summary>
    RoomFlags = 28,
    /// <summary>senderActor int, payload byte[] (as sent with the Event request).</summary>
    EventFrom = 29,

    // Put in a PhotonClient's queue by the client itself, never sent.
    /// <summary>No arguments: the TCP connection is up.</summary>
    StatusConnected = 100,
    /// <summary>reason string: the connection could not be made.</summary>
    StatusConnectFailed = 101,
    /// <summary>reason string: the server closed the connection or it broke.</summary>
    StatusClosed = 102
}

/// <summary>
/// Who gets an Event: the other players of the room or all of them (the sender too).
/// </summary>
internal enum PhotonEventTarget : byte
{
    Others = 0,
    All = 1
}

/// <summary>
/// One message: a type and its arguments.
/// </summary>
public sealed class PhotonMessage
{
    public readonly PhotonOp Op;
    internal readonly object[] Args;

    internal PhotonMessage(PhotonOp op, params object[] args)
    {
        Op = op;
        Args = args ?? new object[0];
    }

    public object this[int index]
    {
        get { return index < Args.Length ? Args[index] : null; }
    }

    public override string ToString()
    {
        StringBuilder text = new StringBuilder(Op.ToString()).Append('(');
        for (int i = 0; i < Args.Length; i++)
        {
            if (i > 0)
            {
                text.Append(", ");
            }
            object arg = Args[i];
            text.Append(arg is byte[] ? "byte[" + ((byte[])arg).Length + "]" : arg == null ? "null" : arg.ToString());
        }
        return text.Append(')').ToString();
    }
}

/// <summary>
/// The binary encoding: every value is a type tag and its data. Frames are a 4-byte little-endian
/// length, the op byte, an argument count and the arguments.
/// </summary>
internal static partial class PhotonWire
{
    const int MaxFrame = 16 * 1024 * 1024;

    const byte TagNull = 0;
    const byte TagBool = 1;
    const byte TagByte = 2;
    const byte TagInt = 3;
    const byte TagLong = 4;
    const byte TagFloat = 5;
    const byte TagDouble = 6;
    const byte TagString = 7;
    const byte TagBytes = 8;
    const byte TagArray = 9;
    const byte TagHashtable = 10;
    const byte TagShort = 11;

    /// <summary>
    /// Encodes one value (an event payload, for instance) into bytes.
    /// </summary>
    internal static byte[] Encode(object value)
    {
        using (MemoryStream memory = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(memory, Encoding.UTF8, true))
            {
                WriteValue(writer, value);
            }
            return memory.ToArray();
        }
    }

    /// <summary>
    /// Decodes bytes made by Encode.
    /// </summary>
    internal static object Decode(byte[] data)
    {
        using (BinaryReader reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
        {
            return ReadValue(reader);
        }
    }

    internal static byte[] EncodeFrame(PhotonMessage message)
    {
        using (MemoryStream memory = new MemoryStream())
        {
            using (BinaryWriter writer = new BinaryWriter(memory, Encoding.UTF8, true))
            {
                writer.Write(0);
                writer.Write((byte)message.Op);
                writer.Write(message.Args.Length);
                foreach (object arg in message.Args)
                {
                    WriteValue(writer, arg);
                }
            }
            byte[] frame = memory.ToArray();
            BitConverter.TryWriteBytes(new Span<byte>(frame, 0, 4), frame.Length - 4);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(frame, 0, 4);
            }
            return frame;
        }
    }

    /// <summary>
    /// Reads one frame; null when the stream ended cleanly before it.
    /// </summary>
    internal static PhotonMessage ReadFrame(Stream stream)
    {
        byte[] header = new byte[4];
        if (!ReadExactly(stream, header, true))
        {
            return null;
        }
        int length = header[0] | header[1] << 8 | header[2] << 16 | header[3] << 24;
        if (length < 5 || length > MaxFrame)
        {
            throw new IOException("bad frame length " + length);
        }
        byte[] body = new byte[length];
        ReadExactly(stream, body, false);
        using (BinaryReader reader = new BinaryReader(new MemoryStream(body), Encoding.UTF8))
        {
            PhotonOp op = (PhotonOp)reader.ReadByte();
            int count = reader.ReadInt32();
            if (count < 0 || count > length)
            {
                throw new IOException("bad argument count " + count);
            }
            object[] args = new object[count];
            for (int i = 0; i < count; i++)
            {
                args[i] = ReadValue(reader);
            }
            return new PhotonMessage(op, args);
        }
    }

    static bool ReadExactly(Stream stream, byte[] buffer, bool endAllowed)
    {
        int done = 0;
        while (done < buffer.Length)
        {
            int read = stream.Read(buffer, done, buffer.Length - done);
            if (read <= 0)
            {
                if (done == 0 && endAllowed)
                {
                    return false;
                }
                throw new EndOfStreamException("connection closed inside a frame");
            }
            done += read;
        }
        return true;
    }

    static void WriteValue(BinaryWriter writer, object value)
    {
        if (value == null)
        {
            writer.Write(TagNull);
        }
        else if (value is bool)
        {
            writer.Write(TagBool);
            writer.Write((bool)value);
        }
        else if (value is byte)
        {
            writer.Write(TagByte);
            writer.Write((byte)value);
        }
        else if (value is short)
        {
            writer.Write(TagShort);
            writer.Write((short)value);
        }
        else if (value is int)
        {
            writer.Write(TagInt);
            writer.Write((int)value);
        }
        else if (value is long)
        {
            writer.Write(TagLong);
            writer.Write((long)value);
        }
        else if (value is float)
        {
            writer.Write(TagFloat);
            writer.Write((float)value);
        }
        else if (value is double)
        {
            writer.Write(TagDouble);
            writer.Write((double)value);
        }
        else if (value is string)
        {
            writer.Write(TagString);
            writer.Write((string)value);
        }
        else if (value is byte[])
        {
            byte[] bytes = (byte[])value;
            writer.Write(TagBytes);
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }
        else if (value is object[])
        {
            object[] array = (object[])value;
            writer.Write(TagArray);
            writer.Write(array.Length);
            foreach (object item in array)
            {
                WriteValue(writer, item);
            }
        }
        else if (value is Hashtable)
        {
            Hashtable table = (Hashtable)value;
            writer.Write(TagHashtable);
            writer.Write(table.Count);
            foreach (KeyValuePair<object, object> pair in table)
            {
                WriteValue(writer, pair.Key);
                WriteValue(writer, pair.Value);
            }
        }
        else if (!WriteExtra(writer, value))
        {
            throw new ArgumentException("PhotonWire cannot send a value of type " + value.GetType().FullName);
        }
    }

    static object ReadValue(BinaryReader reader)
    {
        byte tag = reader.ReadByte();
        switch (tag)
        {
            case TagNull:
                return null;
            case TagBool:
                return reader.ReadBoolean();
            case TagByte:
                return reader.ReadByte();
            case TagShort:
                return reader.ReadInt16();
            case TagInt:
                return reader.ReadInt32();
            case TagLong:
                return reader.ReadInt64();
            case TagFloat:
                return reader.ReadSingle();
            case TagDouble:
                return reader.ReadDouble();
            case TagString:
                return reader.ReadString();
            case TagBytes:
                return reader.ReadBytes(ReadCount(reader));
            case TagArray:
            {
                object[] array = new object[ReadCount(reader)];
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = ReadValue(reader);
                }
                return array;
            }
            case TagHashtable:
            {
                int count = ReadCount(reader);
                Hashtable table = new Hashtable();
                for (int i = 0; i < count; i++)
                {
                    object key = ReadValue(reader);
                    object value = ReadValue(reader);
                    if (key != null)
                    {
                        table[key] = value;
                    }
                }
                return table;
            }
            default:
                return ReadExtra(tag, reader);
        }
    }

    static int ReadCount(BinaryReader reader)
    {
        int count = reader.ReadInt32();
        if (count < 0 || count > reader.BaseStream.Length - reader.BaseStream.Position)
        {
            throw new IOException("bad length " + count);
        }
        return count;
    }

    /// <summary>
    /// Writes the engine types (vectors, players); false if the value is not one of them.
    /// </summary>
    private static partial bool WriteExtra(BinaryWriter writer, object value);

    /// <summary>
    /// Reads an engine type written by WriteExtra.
    /// </summary>
    private static partial object ReadExtra(byte tag, BinaryReader reader);
}
