/*
 * Keeps one persistent manager for a Photon room that admits or disconnects joining players and
 * announces when the room is ready to play. The instance getter finds or creates the component,
 * and Awake keeps the first copy across scene loads. On the master client, each connection runs
 * the admission rules and then CheckGameReady, which raises OnGameReady. WillBeKicked applies the
 * same spectator and room-size checks from the local client's side.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerManager : MonoBehaviour
{
    public delegate void gameReady();
    public event gameReady OnGameReady;

    static MultiplayerManager _instance;
    public static MultiplayerManager instance
    {
        get
        {
            // Looks for an instance in the scene first and only creates a new GameObject when none
            // exists, so the getter never returns null.
            if (_instance == null)
            {
                _instance = FindObjectOfType<MultiplayerManager>();
            }
            if (_instance == null)
            {
                GameObject go = new GameObject("MultiplayerManager");
                _instance = go.AddComponent<MultiplayerManager>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        // A second copy removes only its own component with Destroy(this) and leaves its
        // GameObject in place.
        if (_instance == null || _instance == this)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Only the master client enforces admission: a closed room disconnects the newcomer, and a
    /// joining spectator is disconnected when the room then holds more than one spectator.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (PhotonNetwork.room.open)
            {
                List<PhotonPlayer> spectatorsInRoom = GetSpectatorsList();

                if (player.GetSpectatorStatus())
                {
                    if (spectatorsInRoom.Count > 1)
                    {
                        PhotonNetwork.CloseConnection(player);
                    }
                    else
                    {
                        CheckGameReady();
                    }
                }
                else
                {
                    CheckGameReady();
                }
            }
            else
            {
                PhotonNetwork.CloseConnection(player);
            }
        }
    }

    public bool WillBeKicked()
    {
        bool kicked = false;

        if (PhotonNetwork.room.open)
        {
            List<PhotonPlayer> spectatorsInRoom = GetSpectatorsList();

            // Mirrors the master's spectator limit, so a client can tell in advance whether it
            // will be disconnected.
            if (PhotonNetwork.player.GetSpectatorStatus() && spectatorsInRoom.Count > 1)
            {
                kicked = true;
            }
            // A room over its size with no spectator has no place left for this client; the
            // player who fills it stays.
            if (PhotonNetwork.playerList.Length > PhotonNetwork.room.maxPlayers && spectatorsInRoom.Count == 0)
            {
                kicked = true;
            }
        }
        else
        {
            kicked = true;
        }

        return kicked;
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
    }

    /// <summary>
    /// Fires only when the room is full, and with spectators present there must be exactly one. For
    /// example, maxPlayers 4, playerCount 4 and one spectator gives 4 - 1 == 3 and fires, while two
    /// spectators give 2 and no event.
    /// </summary>
    void CheckGameReady()
    {
        if (PhotonNetwork.isMasterClient && PhotonNetwork.room.playerCount == PhotonNetwork.room.maxPlayers)
        {
            List<PhotonPlayer> spectatorsInRoom = GetSpectatorsList();

            if (spectatorsInRoom.Count > 0)
            {
                if (PhotonNetwork.room.playerCount - spectatorsInRoom.Count == PhotonNetwork.room.maxPlayers - 1)
                {
                    if (OnGameReady != null)
                        OnGameReady();
                }
            }
            else
            {
                if (OnGameReady != null)
                    OnGameReady();
            }
        }
    }

    List<PhotonPlayer> GetSpectatorsList()
    {
        List<PhotonPlayer> spectators = new List<PhotonPlayer>();
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            if (PhotonNetwork.playerList[i].GetSpectatorStatus())
            {
                spectators.Add(PhotonNetwork.playerList[i]);
            }
        }
        return spectators;
    }

    public void OpenRoom()
    {
        // Open and visible change together, so a closed room is also hidden from listings.
        PhotonNetwork.room.open = true;
        PhotonNetwork.room.visible = true;
    }

    public void CloseRoom()
    {
        PhotonNetwork.room.open = false;
        PhotonNetwork.room.visible = false;
    }
}
