/*
 * Abstract on/off switch. Subclasses apply the state, and the base records it so that
 * ToggleObjectEnabled can flip it. The recorded state starts as false.
 */
using UnityEngine;

public abstract class ObjectSwitch : MonoBehaviour
{
	bool objectEnabled;
	
	protected abstract void SetObjectEnabledImpl(bool value);
	
	public void SetObjectEnabled(bool value)
	{
		SetObjectEnabledImpl(value);
		objectEnabled = value;
	}
	
	public void ToggleObjectEnabled()
	{
		SetObjectEnabled(!objectEnabled);
	}
	
	protected virtual void Awake()
	{
		
	}
	
	protected virtual void Start()
	{
		
	}

	protected virtual void Update()
	{
		
	}
	
	protected virtual void OnDestroy()
	{
		
	}
}
