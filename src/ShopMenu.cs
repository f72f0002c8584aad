/*
 * Publishes this object's MenuNode statically; the last instance to wake wins.
 */
using UnityEngine;

public class ShopMenu : MonoBehaviour {

    static public MenuNode Node { get; private set; }

   	void Awake()
   	{
   		Node = GetComponent<MenuNode>();
   	}

}
