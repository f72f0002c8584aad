using UnityEngine;

/// <summary>
/// Subclasses override Transfer to act when the button is used; the base does nothing.
/// </summary>
public abstract class TransferButton : MonoBehaviour {
	public UIEventTrigger trigger;
	protected EventDelegate MyDelegate;
	protected System.Collections.Generic.List<EventDelegate> OnClick;
	public virtual void Transfer() {
	}
	protected virtual void AutoFillValues() {
	}
}
