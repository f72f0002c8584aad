/*
 * Subscribes to the MenuNode on the same object and turns each of its three state events into an
 * inspector-chosen enable, disable or ignore, which subclasses apply in ToggleImpl.
 */
using UnityEngine;

public abstract class Toggle : MonoBehaviour {
	public enum ToggleAction {
		Ignore,
		Enable,
		Disable
	}
	/// <summary>
	/// Unset fields default to Ignore, the first enum value.
	/// </summary>
	public ToggleAction OnActive;
	public ToggleAction OnChildActive;
	public ToggleAction OnInactive;
	protected virtual void Awake() {
		MenuNode node = GetComponent<MenuNode>();
		node.OnCurrent_A += DoOnActive;
		node.OnCurrent_CA += DoOnChildActive;
		node.OnCurrent_I += DoOnInactive;
	}
	protected virtual void Start() {
	}
	protected virtual void Update() {
	}
	/// <summary>
	/// Unsubscribes so the node stops calling this destroyed component; the null check covers a
	/// node that is already gone.
	/// </summary>
	protected virtual void OnDestroy() {
		MenuNode node = GetComponent<MenuNode>();
		if (node != null) {
			node.OnCurrent_A -= DoOnActive;
			node.OnCurrent_CA -= DoOnChildActive;
			node.OnCurrent_I -= DoOnInactive;
		}
	}
	protected abstract void ToggleImpl(bool value);
	private void DoOnActive() {
		ToggleSwitch(OnActive);
	}
	private void DoOnChildActive() {
		ToggleSwitch(OnChildActive);
	}
	private void DoOnInactive() {
		ToggleSwitch(OnInactive);
	}
	private void ToggleSwitch(ToggleAction action) {
		switch (action) {
		case ToggleAction.Ignore:
			break;
		case ToggleAction.Enable:
			this.ToggleImpl(true);
			break;
		case ToggleAction.Disable:
			this.ToggleImpl(false);
			break;
		}
	}
}
