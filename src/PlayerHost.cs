/*
 * Holds a tank's network identity and coordinates its readiness. Awake records whether the Photon
 * view is local and whether the session is online, and allocates a view ID when offline. rpc is
 * true only for the local owner while online. The tank reports itself to NetLevelSetup once both
 * its Target and its power-ups have signalled ready, whichever comes last. Trigger contacts with
 * drops raise gold or health events and then catch the drop.
 */
using UnityEngine;

public class PlayerHost : MonoBehaviour
{
	private bool _isMine;
	public bool isMine
	{
		get { return _isMine; }
	}

	private bool _online;
	public bool online
	{
		get { return _online; }
	}

    public bool rpc
    {
        get { return _online && _isMine; }
    }

	private PhotonView _photonView;
	public PhotonView photonView
	{
		get
		{
			if (_photonView == null)
			{
				_photonView = GetComponent<PhotonView>();
			}
			return _photonView;
		}
	}

	private bool powerUpsReady = false;
	private bool targetReady = false;

	public delegate void catchDrop(int value);
	public event catchDrop OnCatchGold;
	public event catchDrop OnCatchHealth;

    private void Awake()
    {
		_isMine = photonView.isMine;
		_online = !PhotonNetwork.offlineMode;

		if (!online)
		{
			photonView.viewID = PhotonNetwork.AllocateViewID();
		}

		// Subscribed in Awake so the events these components raise from Start or later are not
		// missed.
		GetComponent<NetPlayerPowerUps>().OnPowerUpsReady += NetPlayerPowerUps_OnPowerUpsReady;
		GetComponent<Target>().OnTargetReady += Target_OnTargetReady;
    }

	private void Target_OnTargetReady()
	{
		targetReady = true;
		// Both handlers check both flags, so the report fires on whichever signal arrives second.
		if (targetReady && powerUpsReady)
		{
			NetLevelSetup.Instance.TankReady(photonView.owner);
		}
	}

	private void NetPlayerPowerUps_OnPowerUpsReady()
	{
		powerUpsReady = true;
		if (targetReady && powerUpsReady)
		{
			NetLevelSetup.Instance.TankReady(photonView.owner);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Looks at the root, so a collider on any child of the drop is recognised.
		DropController drop = other.transform.root.GetComponent<DropController>();

		if (drop != null)
		{
			if (drop.dropType == DropController.DropType.Gold
				&& OnCatchGold != null)
			{
				OnCatchGold(drop.value);
			}
			if (drop.dropType == DropController.DropType.Health
				&& OnCatchHealth != null)
			{
				OnCatchHealth(drop.value);
			}
			drop.Catch();
		}
	}
}
