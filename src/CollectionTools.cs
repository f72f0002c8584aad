/*
 * Sets every GameObject in an array active or inactive together.
 */
using UnityEngine;

public static class CollectionTools
{
	public static void SetActive(GameObject[] objects, bool value)
	{
		foreach (GameObject obj in objects)
		{
			obj.SetActive(value);
		}
	}
}
