/*
 * Start hides the renderer, and also the walkway_cube collider, whenever isTesting is false.
 */
using UnityEngine;

public class HideMesh : MonoBehaviour {


	public static bool isTesting{
		get{
			return false;
		}
	}

	void Start () {
		if(!isTesting){
			if(renderer){
				renderer.enabled = false;
			}
			if (name == "walkway_cube" && collider != null) {
				collider.enabled = false;
			}
		}
	}
}
