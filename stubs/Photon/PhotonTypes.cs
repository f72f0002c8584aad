// Stands in for PUN's small public types: PhotonTargets, DisconnectCause, RoomOptions, TypedLobby.
using ExitGames.Client.Photon;

/// <summary>
/// Who runs an RPC.
/// </summary>
public enum PhotonTargets
{
    /// <summary>Runs locally at once and is sent to the others.</summary>
    All,
    /// <summary>The others only.</summary>
    Others,
    /// <summary>The master client only (locally if that is us).</summary>
    MasterClient,
    /// <summary>Like All; players who join later get it too.</summary>
    AllBuffered,
    /// <summary>Like Others; players who join later get it too.</summary>
    OthersBuffered,
    /// <summary>Sent to the server, which passes it to everyone, the sender included.</summary>
    AllViaServer
}

/// <summary>
/// Why a connection failed or ended (argument of OnFailedToConnectToPhoton and OnConnectionFail).
/// </summary>
public enum DisconnectCause
{
    /// <summary>The server could not be reached.</summary>
    ExceptionOnConnect,
    /// <summary>The connection broke on this side.</summary>
    Exception,
    /// <summary>The server closed the connection (stopped, or the master client kicked us).</summary>
    DisconnectByServer,
    /// <summary>The server stopped answering.</summary>
    DisconnectByClientTimeout
}

/// <summary>
/// Settings of a room to create.
/// </summary>
public class RoomOptions
{
    public bool isOpen = true;
    public bool isVisible = true;
    /// <summary>0: no limit.</summary>
    public int maxPlayers;
    public Hashtable customRoomProperties;
}

/// <summary>
/// A lobby; there is only the default one here.
/// </summary>
public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();

    public string name = string.Empty;
}
