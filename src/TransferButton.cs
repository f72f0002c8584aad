/*
 * Base for buttons whose trigger clicks call the overridable Transfer, which is looked up by name.
 */
using UnityEngine;

public abstract class TransferButton : MonoBehaviour {
	public UIEventTrigger trigger;
	protected EventDelegate MyDelegate;
	protected System.Collections.Generic.List<EventDelegate> OnClick;
	public virtual void Transfer() {
	}
	protected virtual void Awake() {
		// Hooks Transfer to the trigger's clicks, once.
		MyDelegate = new EventDelegate(this, "Transfer");
		// Shares the trigger's own list, so adding here changes the trigger; trigger must be
		// assigned before Awake.
		OnClick = trigger.onClick;
		if (!OnClick.Contains(MyDelegate))
			OnClick.Add(MyDelegate);
	}
	protected virtual void AutoFillValues() {
	}
}
