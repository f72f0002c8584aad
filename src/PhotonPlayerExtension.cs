using UnityEngine;

public static class PhotonPlayerExtension
{
    public static bool GetSpectatorStatus(this PhotonPlayer player)
    {
        bool status = false;
        object tempStatus;
        bool tempBool;
        // Stored as a string like the room's alive flag; a missing or unparsable value is no spectator.
        if (player.customProperties.TryGetValue("isSpectator", out tempStatus) && bool.TryParse((string)tempStatus, out tempBool))
        {
            status = tempBool;
        }
        return status;
    }
}
