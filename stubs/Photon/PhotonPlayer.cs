// Stands in for PUN's PhotonPlayer: a player of the current room (or the local player outside one).
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    internal PhotonPlayer(bool isLocal, int id, string name)
    {
        this.isLocal = isLocal;
        ID = id;
        this.name = name ?? string.Empty;
    }

    /// <summary>
    /// Actor number in the room: -1 before joining a room online, 1 offline.
    /// </summary>
    public int ID { get; internal set; }

    internal string name { get; }

    internal bool isLocal { get; }

    /// <summary>
    /// Never null.
    /// </summary>
    public Hashtable customProperties { get; } = new Hashtable();

    /// <summary>
    /// Merges the properties in (a null value removes the key) and sends them to the room; everyone,
    /// this client included, then gets OnPhotonPlayerPropertiesChanged(object[] { player, properties }).
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.SetPlayerProperties(this, propertiesToSet);
    }

    public override string ToString()
    {
        return string.IsNullOrEmpty(name) ? "#" + ID : "#" + ID + " '" + name + "'";
    }
}
