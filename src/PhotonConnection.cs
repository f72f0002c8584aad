/*
 * Connect sets offline mode and then either starts one online connection or reports success at
 * once. Photon's callbacks end an attempt and raise the matching event: joining the lobby counts
 * as success, and either failure callback counts as failure. The connecting flag blocks a second
 * ConnectUsingSettings while one is under way and lets Disconnect cancel an attempt that has not
 * connected yet. Awake keeps the first instance and destroys only the component of any later
 * duplicate.
 */
using UnityEngine;

/// <summary>
/// Connects to and disconnects from Photon and reports how it went. It survives scene loads.
/// </summary>
public class PhotonConnection : MonoBehaviour
{
	public delegate void ConnectionEvent();
	public event ConnectionEvent OnConnectionStarted;
	public event ConnectionEvent OnConnectionFailed;
	public event ConnectionEvent OnConnectionSucceed;
	public event ConnectionEvent OnDisconnectSucceed;

	public string gameVersion = "1.0";

	bool connecting;

	static PhotonConnection _instance;
	public static PhotonConnection instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<PhotonConnection>();
			if (_instance == null)
				_instance = new GameObject("PhotonConnection").AddComponent<PhotonConnection>();
			return _instance;
		}
	}

	void Awake()
	{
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
	/// Online connects to the Photon server; offline needs no server and succeeds at once.
	/// </summary>
	public void Connect(bool online)
	{
		PhotonNetwork.offlineMode = !online;

		if (OnConnectionStarted != null)
			OnConnectionStarted();

		// Offline, or already connected, goes straight to Succeed; OnConnectionStarted has fired
		// either way.
		if (online && !PhotonNetwork.connected)
		{
			if (!connecting)
			{
				connecting = true;
				PhotonNetwork.ConnectUsingSettings(gameVersion);
			}
		}
		else
		{
			Succeed();
		}
	}

	public void Disconnect()
	{
		if (!PhotonNetwork.offlineMode && (PhotonNetwork.connected || connecting))
			PhotonNetwork.Disconnect();
	}

	void Succeed()
	{
		connecting = false;
		if (OnConnectionSucceed != null)
			OnConnectionSucceed();
	}

	void Fail()
	{
		connecting = false;
		if (OnConnectionFailed != null)
			OnConnectionFailed();
	}

	/// <summary>
	/// Success waits for the lobby join, not the bare connection.
	/// </summary>
	void OnJoinedLobby()
	{
		Succeed();
	}

	void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		Fail();
	}

	void OnConnectionFail(DisconnectCause cause)
	{
		Fail();
	}

	void OnDisconnectedFromPhoton()
	{
		connecting = false;
		if (OnDisconnectSucceed != null)
			OnDisconnectSucceed();
	}
}
