// Stands in for PUN's PhotonPlayer: a player of the current room (or the local player outside one).
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    readonly bool local;

    internal PhotonPlayer(bool isLocal, int id, string name)
    {
        local = isLocal;
        ID = id;
        this.name = name ?? string.Empty;
        customProperties = new Hashtable();
    }

    /// <summary>
    /// Actor number in the room: -1 before joining a room online, 1 offline.
    /// </summary>
    public int ID { get; internal set; }

    public string name { get; set; }

    public bool isLocal
    {
        get { return local; }
    }

    public bool isMasterClient
    {
        get { return PhotonNetwork.IsMaster(this); }
    }

    /// <summary>
    /// Never null.
    /// </summary>
    public Hashtable customProperties { get; internal set; }

    /// <summary>
    /// Merges the properties in (a null value removes the key) and sends them to the room; everyone,
    /// this client included, then gets OnPhotonPlayerPropertiesChanged(object[] { player, properties }).
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.SetPlayerProperties(this, propertiesToSet);
    }

    public override bool Equals(object obj)
    {
        PhotonPlayer other = obj as PhotonPlayer;
        return other != null && other.ID == ID;
    }

    public override int GetHashCode()
    {
        return ID;
    }

    public override string ToString()
    {
        return string.IsNullOrEmpty(name) ? "#" + ID : "#" + ID + " '" + name + "'";
    }
}
