using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public TextMesh          mText ;
	public float             updateInterval = 0.5f;
	
	private float            accum   = 0; // FPS accumulated over the interval
	private int              frames  = 0; // Frames drawn over the interval
	private float            timeleft;    // Left time for current interval
	
	void Start()
	{
		mText	= GetComponent<TextMesh>();
		if( !mText )
		{
			Debug.Log("UtilityFramesPerSecond needs a TextMesh component!");
			enabled = false;
			return;
		}
			
		timeleft = updateInterval;
	}
	
	void Update()
	{
		timeleft	-= Time.deltaTime;
		// Adds an instantaneous rate scaled by timeScale; while paused deltaTime is 0 too, so a
		// paused frame adds 0 and the interval waits for the game to resume.
		accum		+= Time.deltaTime > 0 ? Time.timeScale / Time.deltaTime : 0;
		++frames;
			
		// Interval ended - update GUI text and start new interval

		if( timeleft <= 0.0 )
		{
			// Average of the per-frame rates, not frames divided by elapsed time; frames is at
			// least 1 here since it was just incremented.
			float fps = accum / frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			mText.text = format;
			
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
