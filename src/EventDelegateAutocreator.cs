/*
 * Base for NGUI buttons: Awake registers the virtual Action method as a click delegate on the
 * UIEventTrigger, so a subclass only overrides Action.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIEventTrigger))]
public abstract class EventDelegateAutocreator : MonoBehaviour
{
	protected UIEventTrigger trigger;

	protected EventDelegate MyDelegate;
	protected List<EventDelegate> OnClick;

	public virtual void Action()
	{
		return;
	}

	protected virtual void Awake()
	{
		trigger = GetComponent<UIEventTrigger>() ?? GetComponentInChildren<UIEventTrigger>();
		MyDelegate = new EventDelegate(this, "Action");
		if (trigger != null)
		{
			OnClick = trigger.onClick;
			// Skips the add when an equal delegate is already listed, so one click does not run
			// Action twice.
			if (!OnClick.Contains(MyDelegate))
				OnClick.Add(MyDelegate);
		}
	}

	protected virtual void AutoFillValues()
	{

	}
}
