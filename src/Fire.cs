/*
 * Deactivates its GameObject once its fixed-step counter passes 30 times 4.1604.
 */
using UnityEngine;

public class Fire : MonoBehaviour {
	int fixedFrameCount;
	void FixedUpdate(){
		fixedFrameCount++;
		if(fixedFrameCount > 30f*4.1604f){
			gameObject.SetActive(false);
		}
	}
}
