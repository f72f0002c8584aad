using UnityEngine;

/// <summary>
/// A rectangle of the ground (X and Z) that AI tanks roam in; it registers itself with MAController.
/// </summary>
public class MoveArea : MonoBehaviour
{
	public float minX;
	public float maxX;
	public float minZ;
	public float maxZ;

	void Awake()
	{
		MAController.instance.AddMoveArea(this);
	}
}
