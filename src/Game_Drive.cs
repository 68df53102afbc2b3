/*
 * Provides an empty cleanup hook and empty Start and Update methods.
 */
using UnityEngine;

public class Game_Drive : MonoBehaviour {

	public static void cleanup(){

	}

	void Start () {
		
	}

	void Update(){

	}
}
