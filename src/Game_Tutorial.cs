/*
 * Runs a static, tick-driven tutorial state machine that coaches throttle down, throttle up,
 * forward, sideways and turning controls, then sends the player to a radar drop point. Each call
 * to fixedTick advances it one tick, and only when a tutorial level
 * (DeleteTestStuff.current.isTutorial) and Motorcycle_Controller.self exist. Most stages show an
 * instruction on their first frame, wait for a countdown to finish, then check control input
 * before moving on. attemptDrop is the outside hook that finishes the drop stage, and cleanup
 * resets all the shared statics before a new run.
 */
using UnityEngine;



public class Game_Tutorial : MonoBehaviour {

	public enum st{
		init,
		state_asking,
		state_forwards,
		state_post_forwards,
		state_sideways,
		state_post_sideways,
		state_turn,
		state_post_turn,
		state_higher,
		state_post_higher,
		state_lower,
		state_post_lower,
		state_goRadar,
		state_findRadar,
		state_atRadar,
		state_end,
	}

	static st _state;
	public static bool has_asked_controls = false;

	public static void attemptDrop() {
		if (state == st.state_findRadar) {
			inDropZone = true;
		}
	}
	/// <summary>
	/// Any assignment, even of the same value, raises firstFrame. Because fixedTick tests the
	/// stages in sequence, a stage entered partway through a tick runs its entry block in that same
	/// tick.
	/// </summary>
	public static st state {
		get {
			return _state;
		}
		set {
			_state = value;

			firstFrame = true;
		}
	}
	/// <summary>
	/// Setting script_frame_count to -1 makes delayOver true at once. Assigning state last leaves
	/// firstFrame raised for the next tick.
	/// </summary>
	public static void cleanup() {
		firstFrame = true;
		inDropZone = false;
		script_frame_count = -1;
		state = st.init;
	}

	static bool firstFrame = true;
	/// <summary>
	/// This is a countdown in ticks, with -1 meaning idle. After delay() sets it to 60, the
	/// end-of-tick decrement takes 61 ticks (60 down to -1) before delayOver reads true.
	/// </summary>
	static int script_frame_count;
	static bool delayOver {
		get{
			return script_frame_count == -1;
		}
	}
	/// <summary>
	/// delayLong doubles this to 120 ticks.
	/// </summary>
	static int standard_delay = 60;
	static void delay() {
		script_frame_count = standard_delay;
	}
	static void delayLong() {
		script_frame_count = standard_delay * 2;
	}
	/// <summary>
	/// Only attemptDrop sets this, and only during state_findRadar; cleanup clears it.
	/// </summary>
	static bool inDropZone = false;
	public static void fixedTick() {
		
		// When this returns early, no stage advances and the countdown does not tick down.
		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isTutorial || Motorcycle_Controller.self == null)
			return;


		if(state == st.init){
			// warmStart runs on every tick spent in init, not only on the first.
			Motorcycle_Controller.self.warmStart();
			if(firstFrame){
				delay();
			}
			if(delayOver){
				state = st.state_lower;
			}
		}
		if(state == st.state_lower){

			if(firstFrame){
				ControlHandler.self.throttleStick.pushup(true);
				Instructor.flashIndefinite("Lower to descend...","throttle_down");
				ControlHandler.subSet(ControlHandler.self.throttleStick, true);
			}

			if(delayOver){
				// This stage starts no countdown of its own, so the throttle check begins as soon
				// as any earlier countdown has run out.
				if(ControlHandler.throttleAmount < 0.4444f){
					Instructor.hideAllInstruction();
					delayLong();
					MooHud.self.radar_quad.gameObject.SetActive(true);
					// state_post_lower also calls delayLong on its first frame, which runs later
					// in this same tick.
					state = st.state_post_lower;
				}
			}
		}
		if(state == st.state_post_lower){
			if(firstFrame){
				delayLong();
			}
			if(delayOver){
				state = st.state_higher;
			}
		}
		if(state == st.state_higher){

			if(firstFrame){
				ControlHandler.self.throttleStick.pushup(true);
				Instructor.flashIndefinite("Lift to gain height...","throttle_up");
				ControlHandler.subSet(ControlHandler.self.throttleStick, true);
			}

			if(delayOver){
				if(ControlHandler.throttleAmount > 0.74f){
					Instructor.hideAllInstruction();
					delayLong();
					MooHud.self.radar_quad.gameObject.SetActive(true);
					state = st.state_post_higher;
				}
			}
		}
		// There is no entry block here; the wait comes from the delayLong call made in
		// state_higher just before the switch.
		if(state == st.state_post_higher){
			if(delayOver){
				state = st.state_forwards;
			}
		}
		if(state == st.state_forwards){

			if(firstFrame){
				delay();
				if(ControlHandler.tilt_enabled){
					Instructor.flashIndefinite("Tilt forwards to move forwards...","a_phone_arrow_vert");
				} else {
					Instructor.flashIndefinite("Push joystick to move forwards...","pushdown");
					ControlHandler.subSet(ControlHandler.self.joystick, true);
				}
				ControlHandler.self.throttleStick.pushup(true);
			}

			if(delayOver && ControlHandler.upDown && ControlHandler.vertAmount > 0.5f){
				// Clearing every Rigidbody constraint lets the body move freely from this point
				// on.
				Motorcycle_Controller.self.body.constraints = RigidbodyConstraints.None;
				Instructor.hideAllInstruction();
				state = st.state_post_forwards;
			}
		}
		if(state == st.state_post_forwards){
			if(firstFrame){
				delayLong();
			}
			
			if(delayOver){
				state = st.state_sideways;
			}
		}
		if(state == st.state_sideways){
			
			if(firstFrame){
				delay();
				if(ControlHandler.tilt_enabled){
					Instructor.flashIndefinite("Tilt left or right to move sideways...","a_phone_arrow_horz");
				} else {
					Instructor.flashIndefinite("Sideways to move left or right...","joystick_horz");
					ControlHandler.subSet(ControlHandler.self.joystick, true);
				}
			}
			
			if(delayOver){
				// Either direction flag is enough, as long as horzAmount is above 0.5.
				if(ControlHandler.leftDown || ControlHandler.rightDown){
					if(ControlHandler.horzAmount > 0.5f){
						Instructor.hideAllInstruction();
						state = st.state_post_sideways;
					}
				}
			}
		}
		if(state == st.state_post_sideways){
			if(firstFrame){
				delayLong();
			}
			if(delayOver){
				state = st.state_turn;
			}
		}
		if(state == st.state_turn){
			
			if(firstFrame){
				delay();
				if(ControlHandler.tilt_enabled){
					Instructor.flashIndefinite("Press to turn left or right...", "rotleft");
				} else {
					Instructor.flashIndefinite("Press to turn left or right...","rotright");
					ControlHandler.subSet(ControlHandler.self.joystick, true);
				}
				// The four rotation buttons are switched on here so the player can press one of
				// them.
				ControlHandler.self.btnRotLeft.gameObject.SetActive(true);
				ControlHandler.self.btnRotRight.gameObject.SetActive(true);
				ControlHandler.self.btnRotLeft2.gameObject.SetActive(true);
				ControlHandler.self.btnRotRight2.gameObject.SetActive(true);
			}

			if(delayOver){
				if(ControlHandler.rotLeftDown || ControlHandler.rotRightDown){
					Instructor.hideAllInstruction();
					delayLong();
					state = st.state_post_turn;
				}
			}
		}
		if(state == st.state_post_turn){
			if(delayOver){
				state = st.state_goRadar;
			}
		}
		if(state == st.state_goRadar){
			
			if(firstFrame){
				delay();
				ControlHandler.self.throttleStick.pushup(true);
				MeshRadar.registerTarget(DeleteTestStuff.current.droppoint,false,false,false,false,false);
				Instructor.flashIndefinite("Fly to the blip on the radar!","radar2");
				MooHud.self.radar_quad.gameObject.SetActive(true);
			}
			
			// After 60 ticks, the flashing prompt gives way to a timed one, the camera snaps to
			// the drop-zone view, and the drop point and airport markers are shown.
			if(delayOver){
				Instructor.hideAllInstruction();
				Instructor.flashTimed("Fly to the blip on the radar!",180,string.Empty);
				CameraFollow2D.self.camLookTarget = DeleteTestStuff.current.cam_dropzone_looktarg.transform;
				CameraFollow2D.self.camPosTarget = DeleteTestStuff.current.cam_dropzone_targpos.transform;
				CameraFollow2D.instantUpdate();
				DeleteTestStuff.current.droppoint.transform.gameObject.SetActive(true);
				AirportManager.currentMidPoint.transform.gameObject.SetActive(true);
				AirportManager.currentEndPoint.transform.gameObject.SetActive(true);
				state = st.state_findRadar;
			}
		}
		if(state == st.state_findRadar){
			
			// There is no timeout; this stage waits until attemptDrop is called.
			if(inDropZone){
				state = st.state_atRadar;
			}
		}
		if(state == st.state_atRadar){
			
			if(firstFrame){
				delay();
				Instructor.flash("Well done!",string.Empty,false);
			}
			
			if(delayOver){
				state = st.state_end;
			}
		}
		if(state == st.state_end){

			// Nothing moves state on from here, so LevelComplete is called on every tick while in
			// state_end.
			LevelManager.LevelComplete();
		}
		// The decrement comes after every stage, so a delay set during this tick starts counting
		// down in the same tick.
		if(script_frame_count > -1){
			script_frame_count--;
		}
		// Clearing this last means entry blocks run only in the tick where the state was assigned.
		firstFrame = false;
	}
}
