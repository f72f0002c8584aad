// Stands in for PUN's Room: the room this client is in (PhotonNetwork.room).
using ExitGames.Client.Photon;

public class Room
{
    bool isOpen;
    bool isVisible;

    internal Room(string name, bool open, bool visible, int maxPlayers, Hashtable properties)
    {
        this.name = name;
        isOpen = open;
        isVisible = visible;
        this.maxPlayers = maxPlayers;
        customProperties.Merge(properties);
    }

    internal string name { get; }

    /// <summary>
    /// A closed room can't be joined. Setting it tells the server.
    /// </summary>
    public bool open
    {
        get { return isOpen; }
        set
        {
            isOpen = value;
            PhotonNetwork.SendRoomFlag(this, "open", value);
        }
    }

    /// <summary>
    /// An invisible room isn't picked by JoinRandomRoom. Setting it tells the server.
    /// </summary>
    public bool visible
    {
        get { return isVisible; }
        set
        {
            isVisible = value;
            PhotonNetwork.SendRoomFlag(this, "visible", value);
        }
    }

    /// <summary>
    /// 0: no limit.
    /// </summary>
    public int maxPlayers { get; }

    public int playerCount
    {
        get { return PhotonNetwork.PlayerCount(this); }
    }

    /// <summary>
    /// Never null.
    /// </summary>
    public Hashtable customProperties { get; } = new Hashtable();

    /// <summary>
    /// Merges the properties in (a null value removes the key) and sends them to the room; everyone,
    /// this client included, then gets OnPhotonCustomRoomPropertiesChanged(Hashtable).
    /// </summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.SetRoomProperties(this, propertiesToSet);
    }

    internal void SetFlags(bool open, bool visible)
    {
        isOpen = open;
        isVisible = visible;
    }
}
