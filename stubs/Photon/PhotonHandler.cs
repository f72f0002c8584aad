// Stands in for PUN's hidden PhotonHandler MonoBehaviour: applies what the network delivered and
// sends serialized views, once a frame on the game's thread.
using UnityEngine;

internal class PhotonHandler : MonoBehaviour
{
    void Update()
    {
        PhotonNetwork.Pump();
    }
}
