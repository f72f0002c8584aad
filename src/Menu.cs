/*
 * Tracks the current menu node and moves between nodes, turning Escape into a back step or, when
 * pressed twice quickly, a jump to ExitNode. MoveTo and DoubleBack pass state changes to
 * MenuNode.ForwardTo, and MoveBack passes them to MenuNode.Back. Each then records the new current
 * node, and OnBack and OnDoubleBack fire only after that update.
 */
using UnityEngine;

public class Menu : MonoBehaviour 
{
	public delegate void MenuEvent();
	public event MenuEvent OnBack;
	public event MenuEvent OnDoubleBack;
	
	public MenuNode DefaultNode;
	public MenuNode CurrentNode;
	public MenuNode ExitNode;
	public NGUIButtonSwitch BackButton;
	
	public static Menu Instance
	{
		get
		{ 
			if (_Instance == null)
			{
				_Instance = FindObjectOfType<Menu>();
			}
			return _Instance; 
		}
	} public static Menu _Instance;

	private float doubleBackTimer = 0;
	private bool singleBack = false;
	/// <summary>
	/// Seconds within which a second Escape counts as a double press. Escape at 0 and again at 0.2
	/// double-backs; at 0.4 the window has closed and resets, so the press is a new single back.
	/// </summary>
	private float doubleBackTime = 0.3f;
	private bool backEnabled = true;
	
	protected virtual void Awake() 
	{
		_Instance = this;
	}

	protected virtual void Start() 
	{
		CurrentNode = DefaultNode;
		DefaultNode.State = MenuState.Active;
	}
	
	protected virtual void Update() 
	{
		CheckBack();
	}

	protected virtual void OnDestroy() 
	{
	}

	///// MOVING METHODS /////

	public void MoveTo(MenuNode nextNode)
	{
		if (!nextNode)
		{
			Debug.LogError("Cannot move to null node");
		}
		CurrentNode.ForwardTo(nextNode);
		CurrentNode = nextNode;
	}

	public void EnableBack(bool enableBack)
	{
		if (BackButton != null)
			BackButton.SetObjectEnabled(enableBack);
		
		backEnabled = enableBack;
	}

	///// BACK METHODS /////
	
	protected virtual void CheckBack()
	{
		if (singleBack)
		{
			if (doubleBackTimer > doubleBackTime)
			{
				singleBack = false;
				doubleBackTimer = 0;
			}
			else
			{
				// Unscaled time keeps the window running while timeScale is 0.
				doubleBackTimer += Time.unscaledDeltaTime;
			}
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!singleBack)
			{
				singleBack = true;
				MoveBack();
			}
			else
			{
				singleBack = false;
				doubleBackTimer = 0;
				DoubleBack();
			}
		}
	}

	public virtual void MoveBack() 
	{
		if (backEnabled)
		{
			// A back step moves only when the node has a RootNode that differs from the node
			// itself.
			MenuNode returnNode = CurrentNode.RootNode;

			if (returnNode != null && returnNode != CurrentNode) 
			{
				CurrentNode.Back();
				CurrentNode = returnNode;

				if (OnBack != null)
					OnBack.Invoke();
			}
		}
	}

	public virtual void DoubleBack()
	{
		CurrentNode.ForwardTo(ExitNode);
		CurrentNode = ExitNode;

		if (OnDoubleBack != null)
			OnDoubleBack.Invoke();
	}
	
	protected void TryRun(MenuEvent menuEvent)
	{
		if (menuEvent != null)
			menuEvent();
	}
}
