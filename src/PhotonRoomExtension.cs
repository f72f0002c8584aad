/*
 * Stores and reads a room's alive flag in the room's custom properties, under the isAlive key, as
 * the string form of a bool.
 */
using UnityEngine;
using ExitGames.Client.Photon;

public static class PhotonRoomExtension
{
    public static bool GetAliveStatus(this Room room)
    {
        bool status = true;
        object tempStatus;
        bool tempBool;
        // A missing or unparsable value leaves the default of true.
        if (room.customProperties.TryGetValue("isAlive", out tempStatus) && bool.TryParse((string)tempStatus, out tempBool))
        {
            status = tempBool;
        }
        return status;
    }

    public static void SetAliveStatus(this Room room, bool alive)
    {
        Hashtable props = new Hashtable();
        props.Add("isAlive", alive.ToString());
        room.SetCustomProperties(props);
    }
}
