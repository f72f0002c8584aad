/*
 * A lazily created scene singleton that holds registered MoveArea bounds and finds the area that
 * contains a point on the XZ plane.
 */
using UnityEngine;
using System.Collections.Generic;

public class MAController : MonoBehaviour {
	 private static MAController _instance;

	 public static MAController instance
	 {
	     get
	     {
	         if(_instance == null)
	         {
	             _instance = GameObject.FindObjectOfType<MAController>();
	 
	             // If the scene has no MAController, a new GameObject is created to host one.
	             if(_instance == null)
	             {
	                 GameObject singletone = new GameObject("MAController");
	                 _instance = singletone.AddComponent<MAController>();
	             }
	         }
	 
	         return _instance;
	     }
	}

	List<MoveArea> moveAreas = new List<MoveArea>();

	public void AddMoveArea(MoveArea area) {
		if (!moveAreas.Contains (area)) {
			moveAreas.Add(area);
		}
	}

	public MoveArea FindMoveArea(Vector3 position){
		MoveArea moveArea = null;
		for (int i = 0; i < moveAreas.Count; i++) {
			// The bounds are strict, so a point exactly on an edge matches nothing. Y is ignored,
			// and the first match in registration order wins.
			if(moveAreas[i].minX < position.x&&moveAreas[i].maxX > position.x&&moveAreas[i].minZ < position.z&&moveAreas[i].maxZ > position.z){
				moveArea = moveAreas[i];
				break;
			}
		}
		// When nothing matches, an error is logged and null is returned.
		if(moveArea == null){
			Debug.LogError("MoveArea not found for " + position);
		}
		return moveArea;
	}
}
