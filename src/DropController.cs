using UnityEngine;

/// <summary>
/// A pick-up left by a destroyed enemy; it is gone once caught.
/// </summary>
public class DropController : MonoBehaviour
{
	public enum DropType {Gold, Health};

	public DropType dropType;
	public int value;

	public void Catch()
	{
		Destroy(gameObject);
	}
}
