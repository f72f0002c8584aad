/*
 * A node in the menu tree whose state changes in two steps. Setting State records NextState and
 * raises OnNext_* at once; LateUpdate later commits the change and raises OnCurrent_*. Child
 * OnNext_* events drive the parent, so a parent becomes ChildActive when a child activates.
 * ForwardTo, Back and MenuRoot's ForwardFrom move state between nodes for Menu.
 */
using UnityEngine;
using System;

[System.Serializable]
public abstract class MenuNode : MonoBehaviour
{
	/// <summary>
	/// Public
	/// </summary>	
	public delegate void OnNewState();
	public event OnNewState OnCurrent_A;
	public event OnNewState OnCurrent_I;
	public event OnNewState OnCurrent_CA;

	public event OnNewState OnNext_A;
	public event OnNewState OnNext_I;
	public event OnNewState OnNext_CA;

	public delegate void StateChange (MenuState from, MenuState to);
	public event StateChange BeforeStateChange;

	public MenuState CurrentState;
	public MenuState NextState;

	public TransferToMenu Control;

	public MenuNode RootNode;
	public MenuNode[] ChildNodes;

	public bool DynamicRoot;
	private bool initialized = false;
	
	protected virtual void Awake()
	{
		this.OnCurrent_A  += this.ChangeTo_A;
		this.OnCurrent_CA += this.ChangeTo_CA;
		this.OnCurrent_I  += this.ChangeTo_I;
        
		foreach(MenuNode child in this.ChildNodes)
		{
			child.OnNext_A  += this.OnChildNext_A;
			child.OnNext_CA += this.OnChildNext_CA;
			child.OnNext_I  += this.OnChildNext_I;
		}
	}
	
	protected virtual void Start()
	{
	}

	protected void LateUpdate()
	{
		// initialized forces one pass on the first LateUpdate, so the starting state raises its
		// OnCurrent_* event even when it is unchanged.
		if(this.CurrentState != this.NextState || !this.initialized)
		{
			this.initialized = true;

			MenuState next = this.NextState;
			MenuState current = this.CurrentState;

            // Handlers run while CurrentState still holds the old value.
            if (BeforeStateChange != null)
				BeforeStateChange(current, next);

			this.CurrentState = this.NextState;

			switch(next)
			{
				case MenuState.Active:        TryRun(this.OnCurrent_A);  break;
				case MenuState.ChildActive:   TryRun(this.OnCurrent_CA); break;
				case MenuState.Inactive:      TryRun(this.OnCurrent_I);  break;				
			}
		}
	}

	private void TryRun (OnNewState onNewState)
	{
		if (onNewState != null)
			onNewState();
	}

	public MenuState State 
	{
		get 
		{
			return this.CurrentState;
		}
		set 
		{
			this.NextState = value;
            
			switch (value)
			{
				case MenuState.Active: 		  TryRun(OnNext_A);  break;
				case MenuState.ChildActive:   TryRun(OnNext_CA); break;
				case MenuState.Inactive:      TryRun(OnNext_I);  break;				
			}
		}
	}
	
	protected virtual void ChangeTo_A()
	{
	}
	
	protected virtual void ChangeTo_I()
	{		    
	}
	
	protected virtual void ChangeTo_CA()
	{
	}
	
	protected virtual void OnChildNext_A()
	{
		this.State = MenuState.ChildActive;
	}
	
	protected virtual void OnChildNext_CA()
	{
		this.State = MenuState.ChildActive;
	}
	
	protected virtual void OnChildNext_I()
	{
		// A child going inactive marks the parent inactive. In a move between siblings, the new
		// child's OnNext_A then sets the parent back to ChildActive.
		this.State = MenuState.Inactive;
	}
	
	public virtual void ForwardTo(MenuNode to) 
	{
		// Inactive is set before the target activates. Moving from parent P to child C sets P
		// Inactive, then C's OnNext_A makes P ChildActive, and only the last value reaches
		// LateUpdate.
		this.State = MenuState.Inactive;
		to.ForwardFrom(this);
	}
	
	protected virtual void ForwardFrom(MenuNode from)
	{
		this.State = MenuState.Active;
	}
	
	public MenuNode GetLastStaticNode() 
	{
		// Climbs RootNode links past dynamic roots to the nearest node whose DynamicRoot is false.
		if (this.DynamicRoot) return this.RootNode.GetLastStaticNode();
		return this; 
	}

	/// BACK ////
	public void Back()
	{
		if (this.RootNode != null)
		{
			this.State = MenuState.Inactive;
			this.RootNode.BackFrom(this);
		}
	}
	
	protected void BackFrom(MenuNode from)
	{
		this.State = MenuState.Active;
	}

	/// MENU MOVING ///
	public void MoveToThis () 
	{
		Menu.Instance.MoveTo(this);
	}
	
}
