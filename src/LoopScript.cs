using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A hoop, on its "HoopTrigger" trigger. Hoops are flown in id order from 0; one flown out of turn
/// doesn't count.
/// </summary>
public class LoopScript : MonoBehaviour {
	
	public static bool did_get_all_loops = false;
	public static int currentId = 0;
	public static int highestId = 0;
	
	static List<LoopScript> loops = new List<LoopScript>();
	
	public int id;
	
	void Start() {
		loops.Add(this);
		if (id > highestId) {
			highestId = id;
		}
	}
	
	public void planeContact() {
		if (id != currentId) { return; }
		currentId++;
		if (currentId > highestId) {
			did_get_all_loops = true;
		}
	}
	
	public static void hideAllLoops() {
		showLoops(false);
	}
	
	public static void showAllLoops() {
		showLoops(true);
	}
	
	static void showLoops(bool show) {
		foreach (LoopScript loop in loops) {
			if (loop != null) {
				loop.gameObject.SetActive(show);
			}
		}
	}
	
	public static void cleanup() {
		loops.Clear();
		did_get_all_loops = false;
		currentId = 0;
		highestId = 0;
	}
}
