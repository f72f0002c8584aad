// Stands in for PUN's small public types: PhotonTargets, DisconnectCause, RoomOptions, TypedLobby.

/// <summary>
/// Who runs an RPC.
/// </summary>
public enum PhotonTargets
{
    /// <summary>Runs locally at once and is sent to the others.</summary>
    All,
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
    /// <summary>The server closed the connection (stopped, or the master client kicked us).</summary>
    DisconnectByServer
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
}

/// <summary>
/// A lobby; there is only the default one here.
/// </summary>
public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();

    TypedLobby()
    {
    }
}
