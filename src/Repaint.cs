using UnityEngine;

// триггер меняет текстуру юнита на другую с другими настройками

[ExecuteInEditMode()]
public class Repaint : MonoBehaviour
{
	public Material from;
	public Material to;

	/// <summary>
	/// Runs on each enable, in the editor too. Only renderers whose shared material is exactly from
	/// are switched, and the shared material is replaced rather than an instance.
	/// </summary>
	void OnEnable()
	{
		if (from != null && to != null)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach (Renderer rend in renderers)
				if (rend.sharedMaterial == from)
					rend.sharedMaterial = to;
		}
	}
}
