/*
 * Drives connecting to Photon from the menu. Becoming active sets multiplayer mode and starts a
 * connection. PhotonConnection events then move the menu to Connecting, back to this node on
 * success, or to ConnectionFailed. Backing out or double-backing cancels auto-join and
 * disconnects.
 */
using UnityEngine;

public class PhotonConnectionMenu : NodeEvents 
{
	
	public MenuNode	Connecting;
	public MenuNode ConnectionFailed;
    private PhotonConnection photonConnection;
    
	protected override void Awake()
	{
        base.Awake();
        
		photonConnection = PhotonConnection.instance;
		
		photonConnection.OnConnectionStarted += photonConnection_OnConnectionStarted;
		photonConnection.OnConnectionFailed  += photonConnection_OnConnectionFailed;
		photonConnection.OnConnectionSucceed += photonConnection_OnConnectionSucceed;
		photonConnection.OnDisconnectSucceed += photonConnection_OnDisconnectSucceed;
		
		Menu.Instance.OnBack 			+= Menu_OnBack;
		Menu.Instance.OnDoubleBack 		+= Menu_OnDoubleBack;
	}
	
	void Menu_OnDoubleBack ()
	{
		MultiplayerConnection.instance.DisableAutoJoin();
		photonConnection.Disconnect();
	}
	
	void Menu_OnBack ()
	{
		// After a back step, CurrentNode is already the node returned to. The disconnect happens
		// when that node's root is this node or shares this node's root.
		if (Menu.Instance.CurrentNode.RootNode == MyNode || Menu.Instance.CurrentNode.RootNode == MyNode.RootNode)
		{
			MultiplayerConnection.instance.DisableAutoJoin();
			photonConnection.Disconnect();
		}
	}
	
	void photonConnection_OnDisconnectSucceed ()
	{
		
	}
	
	void photonConnection_OnConnectionSucceed ()
	{
		if (!PhotonNetwork.offlineMode && Menu.Instance.CurrentNode==Connecting)
		{
			// Make way
			Menu.Instance.MoveTo(base.GetComponent<MenuNode>());
		}
	}
	
	void photonConnection_OnConnectionFailed ()
	{
		// NextState is set directly, so Connecting changes state without raising its OnNext_*
		// events.
		Connecting.NextState = MenuState.Inactive;
		Menu.Instance.MoveTo(ConnectionFailed);
	}
	
	void photonConnection_OnConnectionStarted ()
	{
		if (!PhotonNetwork.offlineMode)
			Menu.Instance.MoveTo(Connecting);
	}
	
	protected override void OnCurrent_I()
	{
		base.OnCurrent_I();

		// Disconnects only when the parent is becoming active, as after a back step; moves
		// elsewhere leave the connection open.
		if (MyNode.RootNode.NextState==MenuState.Active)
			PhotonConnection.instance.Disconnect();
	}
	
	protected override void OnCurrent_A()
	{
		base.OnCurrent_A();
		LevelLoadingController.Instance.GameType = GameType.MultiPlayer;
		PhotonConnection.instance.Connect(true);
	}
	
	protected override void OnCurrent_CA()
	{
		base.OnCurrent_CA();
	}

    protected override void BeforeStateChange(MenuState from, MenuState to)
    {
    }
}
