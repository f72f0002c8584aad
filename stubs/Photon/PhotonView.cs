// Stands in for PUN's PhotonView: the network identity of a GameObject (view id, owner) and its RPCs.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    int id;

    /// <summary>
    /// Setting it also sets ownerId to viewID / 1000 and makes the view findable by that id.
    /// </summary>
    public int viewID
    {
        get { return id; }
        set
        {
            int old = id;
            id = value;
            ownerId = value / 1000;
            PhotonNetwork.RegisterView(this, old);
        }
    }

    public int ownerId { get; set; }

    /// <summary>
    /// The room's player with ownerId (the local player offline when the ids match); null if none.
    /// </summary>
    public PhotonPlayer owner
    {
        get { return PhotonNetwork.PlayerForOwner(ownerId); }
    }

    /// <summary>
    /// True when the local player owns it, or it belongs to the scene (ownerId 0) and we are master client.
    /// </summary>
    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    /// <summary>
    /// Calls the [RPC] method of that name on the components of this GameObject on every client the target names.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }

    void OnDestroy()
    {
        PhotonNetwork.UnregisterView(this);
    }
}
