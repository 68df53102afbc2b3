/*
 * Blinks the attached MeshRenderer on a fixed-step cycle while a level plays, and keeps it hidden
 * in levels whose dayNight setting is 1.
 */
using UnityEngine;

public class Blinky : MonoBehaviour {
	
	private int frameCount = 0;
	
	public int modulus = 60;
	public int modOver = 5;
	
	private MeshRenderer bubbles;
	
	public void Start() {
		bubbles = GetComponent<MeshRenderer>();
	}
	
	private int lastLev = -1;
	private bool rEnabled = true;
	
	private bool lastBubbleFun = false;
	
	private bool didCheckLevel = false;
	
	public void FixedUpdate() {
		if (LevelManager.playing && DeleteTestStuff.current != null ) {
			
			if (lastLev != LevelManager.currentLevelID) {
				
				rEnabled = !(DeleteTestStuff.current.dayNight == 1);
				if (!rEnabled) {
					bubbles.enabled = false;
				}
			}
			
			frameCount ++;
			if (rEnabled) {
			bool b = false;
			// With modulus 60 and modOver 5, the renderer shows for 5 of every 60 fixed steps;
			// enabled is written only when the state changes.
			if (frameCount % modulus < modOver) {
				b = true;
			}
			if (b != lastBubbleFun) {
				bubbles.enabled =b;
			}
			lastBubbleFun = b;
			
			lastLev = LevelManager.currentLevelID;
			}
		}
	}
}
