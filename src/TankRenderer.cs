using UnityEngine;

public class TankRenderer : MonoBehaviour
{
	// задержка между включением рендеров
	public float rendTime;
	
	// текугий индекс
	int currentRend;

	// массив рендреров
	Renderer[] renderers;

	void Awake()
	{
		renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers)
			rend.enabled = false;
	}

	/// <summary>
	/// Re-enables one child renderer per frame after Awake hid them all, then turns itself off.
	/// </summary>
	void Update()
	{
		// корретировка состояний
		renderers[currentRend].enabled = true;
		currentRend++;

		// окончание работы
		if (currentRend >= renderers.Length)
			enabled = false;
	}

}
