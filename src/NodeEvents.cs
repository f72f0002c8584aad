/*
 * Base for components that react to their MenuNode's state changes. Awake decides whether the
 * component applies in the current mode and, if so, binds the node's OnCurrent_* and
 * BeforeStateChange events to overridable hooks. OnDestroy removes those bindings.
 */
using UnityEngine;

public abstract class NodeEvents : MonoBehaviour
{
	public Usage UseWithGameMode;

	protected MenuNode MyNode
	{
		get;
		private set;
	}

    protected bool UsedWithCurrentGameMode
    {
        get;
        private set;
    }

	protected virtual void Awake()
	{
        bool offline = PhotonNetwork.offlineMode;
        bool mainMenu = Menu.Instance != null;

        // Any always applies. MainMenu needs a Menu in the scene, while Offline and Online follow
        // Photon's offline mode.
        UsedWithCurrentGameMode =
            (UseWithGameMode == Usage.Any) || (mainMenu && UseWithGameMode == Usage.MainMenu) ||
            (offline && UseWithGameMode == Usage.Offline) || (!offline && UseWithGameMode == Usage.Online);
        
        // When the mode does not match, MyNode stays null, so no hook ever runs.
        if (UsedWithCurrentGameMode)
		    MyNode = GetComponent<MenuNode>();

		if (MyNode != null)
		{
			MyNode.OnCurrent_I += OnCurrent_I;
			MyNode.OnCurrent_A += OnCurrent_A;
			MyNode.OnCurrent_CA+= OnCurrent_CA;
			MyNode.BeforeStateChange+= BeforeStateChange;
		}
	}
	
	protected virtual void Start()
	{
    }
	
	protected virtual void Update()
    {
    }

	protected virtual void OnDestroy()
	{
		if (MyNode != null)
		{
			MyNode.OnCurrent_A   -= OnCurrent_A;
			MyNode.OnCurrent_CA  -= OnCurrent_CA;
			MyNode.OnCurrent_I   -= OnCurrent_I;
			MyNode.BeforeStateChange-= BeforeStateChange;
		}
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{	
	}
	
	protected virtual void OnCurrent_I()
    {
	}

    protected virtual void OnCurrent_A()
	{
	}

	protected virtual void OnCurrent_CA()
	{
		
	}

	protected virtual void BeforeStateChange(MenuState from, MenuState to)
	{
		
	}
}
