// Plays Unity's part: builds a level's scene in code, as the scene file would hold it. Scenes and art
// are not written: objects with components, boxes for colliders, no meshes.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	public const int GROUND_LAYER = 4;
	public const int WALK_LAYER = 10;

	/// <summary>The mission's objects, printed once at the start.</summary>
	public static List<GameObject> placed = new List<GameObject>();

	/// <summary>Level 20's brief says "it's windy" whatever the mission.</summary>
	static bool windy(string mission, int level) { return mission == "parachute" || mission == "rescue" || level == 20; }

	public static void Build(string mission, int level)
	{
		// Only the list is reset; objects from an earlier build stay in Engine.objects, which
		// every GameObject joins as it is constructed.
		placed.Clear();
		// Filled only in the magnet case, for the collision exclusions at the end of Build.
		List<Collider> spikes = new List<Collider>();
		registerPrefabs();
		buildScreen();
		new GameObject("level").AddComponent<LevelScript>();

		// AddComponent wakes a component at once on an active object, so DeleteTestStuff wakes
		// with empty or default fields; everything set on setup below arrives after its Awake.
		DeleteTestStuff setup = new GameObject("level_setup").AddComponent<DeleteTestStuff>();
		setup.instructionText = "Complete the mission!";
		// Every mission but the tutorial shows the intro.
		setup.doShowIntro = mission != "tutorial";
		// Camera poses are bare named points: the intro looks from (0,6,-8) towards z 10, then the
		// other positions step to z 10, 15 and 20, each with its look point 10 further along z.
		setup.cam_intro_targpos = point("cam_intro_pos", 0, 6, -8);
		setup.cam_intro_looktarg = point("cam_intro_look", 0, 0, 10);
		setup.cam_dropzone_targpos = point("cam_dropzone_pos", 0, 6, 10);
		setup.cam_dropzone_looktarg = point("cam_dropzone_look", 0, 0, 20);
		setup.cam_dropping_targpos = point("cam_dropping_pos", 0, 6, 15);
		setup.cam_dropping_looktarg = point("cam_dropping_look", 0, 0, 25);
		setup.cam_exit_targpos = point("cam_exit_pos", 0, 6, 20);
		setup.cam_exit_looktarg = point("cam_exit_look", 0, 0, 30);
		// The drop zone is a 4-unit trigger cube 2 units up at z 25; the tutorial case moves it to
		// z 15.
		setup.droppoint = trigger("droppoint", "DropZone", new Vector3(0, 2, 25), new Vector3(4, 4, 4));

		// BriefReader's level 20: "It's dark, it's windy, it's raining".
		if (level == 20) {
			// Night sky with rain; every other level keeps the sky and rain defaults of
			// DeleteTestStuff.
			setup.skyDay = false;
			setup.skyNight = true;
			setup.dayNight = 0;
			setup.enableRain = true;
		}

		// Ground, sea, hangar and scenery are the same for every mission.
		buildWorld(mission);
		// Both pads exist in every mission, pickup at z 10 and exit at z 30, but only the exit is
		// always listed; pickup is listed only in the herc, parachute and freeplay case.
		BoardingTriggers pickup = boarding("pickup", "Boarding_1", new Vector3(0, 0.2f, 10));
		pickup.isPickupTrigger = true;
		BoardingTriggers exit = boarding("exit", "Boarding_2", new Vector3(0, 0.2f, 30));
		exit.isExitTrigger = true;
		placed.Add(exit.gameObject);

		// Each case sets one mission flag and builds that mission's objects; an unknown mission
		// gets only the shared world, the pads and the chinook, with no flag set.
		switch (mission) {
		case "tutorial":
			setup.isTutorial = true;
			setup.droppoint.transform.position = new Vector3(0, 2, 15);
			break;
		case "herc":
		case "parachute":
		case "freeplay":
			setup.isHerc = true;
			setup.openDoorOnPickup = true;
			setup.openDoorOnDropoff = true;
			// Of the three, only parachute uses the drop point, which also gets it listed after
			// the switch.
			setup.hercUsesDropPoint = mission == "parachute";
			// Level 3 hides a blockage before the exit, to be cleared with missiles.
			setup.hercAlsoMissile = level == 3;
			if (setup.hercAlsoMissile) {
				// The blockage at z 26 sits just short of the exit pad at z 30.
				missileTarget("blockage", new Vector3(0, 0.5f, 26));
			}
			placed.Add(pickup.gameObject);
			// freeplay has the pickup pad but no passengers.
			if (mission != "freeplay") {
				for (int i = 0; i < 2; i++) {
					// Passengers stand at x 2 and 2.6 beside the pickup pad; person adds the walk
					// and idle clips before Game_Herc is added, and myId is set after Game_Herc
					// has woken.
					GameObject man = person("passenger_" + i, new Vector3(2f + i * 0.6f, 0, 10.5f), "walk", "idle");
					man.AddComponent<Game_Herc>().myId = i;
				}
			}
			break;
		case "rescue":
			setup.isRescue = true;
			// The only box on WALK_LAYER: an 8 by 8 slab whose top is at y 0, centred on the
			// castaways at z 20; it has no Rigidbody, so it stays put.
			box("rescue_ground", WALK_LAYER, new Vector3(0, -0.5f, 20), new Vector3(8, 1, 8), false);
			for (int i = 0; i < 2; i++) {
				// Castaways stand at x 0 and 3; the tag is set and the Animation with its four
				// clips exists before Game_Passenger is added and wakes.
				GameObject man = person("castaway_" + i, new Vector3(i * 3f, 0, 20), "WavingHelp", "idle", "walk", "RopeGrab");
				man.tag = "Passenger";
				man.AddComponent<Game_Passenger>();
			}
			break;
		case "transport":
			setup.isTransport = true;
			// targetString, targetObjects and landingObject are filled in step, so index i of each
			// belongs to one vehicle: the jeep at (0,0,12) lands at (2,0,25), the lorry at
			// (6,0,12) at (4,0,25).
			string[] items = { "static_jeep_1", "static_lorry_1" };
			for (int i = 0; i < items.Length; i++) {
				setup.targetString.Add(items[i]);
				setup.targetObjects.Add(point("item_spot_" + i, i * 6, 0, 12));
				setup.landingObject.Add(point("item_landing_" + i, 2 + i * 2, 0, 25));
				placed.Add(car(items[i], new Vector3(i * 6, 0, 12)));
			}
			// A second jeep outside the item lists, with its own area point and a route object
			// whose two children are waypoints at x -20 and -10.
			car("static_jeep_2", new Vector3(-10, 0, 0));
			point("area_jeep2_pos", -10, 0, 0);
			GameObject route = point("route_jeep_2", 0, 0, 0);
			point("waypoint_0", -20, 0, 0).transform.parent = route.transform;
			point("waypoint_1", -10, 0, 0).transform.parent = route.transform;
			// The route is named, not referenced, so renaming route_jeep_2 means changing this
			// string too.
			setup.pathJeep2 = "route_jeep_2";
			// 0 is the index of the first listed item.
			setup.jeep2PauseForItem.Add(0);
			car("static_jeep_3", new Vector3(15, 0, -15));
			point("area_jeep3_pos", 15, 0, -5);
			break;
		case "magnet":
			setup.isMagnet = true;
			for (int i = 0; i < 4; i++) {
				// Four spikes in two piles: i / 2 picks pile 0 or 1 at x 0 or 6, and i % 2 shifts
				// the second spike of a pile 0.4 along x, giving x 0, 0.4, 6 and 6.4; pileID is
				// that same i / 2.
				GameObject spike = box("spike_" + i, 0, new Vector3((i / 2) * 6 + (i % 2) * 0.4f, 0.25f, 12), new Vector3(0.3f, 0.5f, 0.3f), true);
				spike.tag = "PhysObj";
				// The spike_tip child exists before Game_Magnet is added and wakes.
				new GameObject("spike_tip").transform.parent = spike.transform;
				spike.AddComponent<Game_Magnet>().pileID = i / 2;
				// Collected for the IgnoreCollision calls at the end of Build.
				spikes.Add(spike.collider);
				placed.Add(spike);
			}
			break;
		case "missile":
			setup.isMissile = true;
			// Two crates at x 0 and 4, z 20, both listed by missileTarget.
			for (int i = 0; i < 2; i++) missileTarget("crate_" + i, new Vector3(i * 4, 0.5f, 20));
			break;
		case "nudge":
			setup.isNudge = true;
			for (int i = 0; i < 2; i++) {
				GameObject crate = box("nudge_target_" + i, 0, new Vector3(i * 5, 0.5f, 12), Vector3.one, true);
				crate.tag = "PhysObj";
				// The crate's top face is at y 1.0 and the 0.4 part centred at 1.2 rests exactly
				// on it; its collider is off and it has no Rigidbody, and it is parented before
				// Game_Nudge wakes.
				GameObject part = box("loose_part", 0, new Vector3(i * 5, 1.2f, 12), new Vector3(0.4f, 0.4f, 0.4f), false);
				part.tag = "PhysObj";
				part.collider.enabled = false;
				part.transform.parent = crate.transform;
				crate.AddComponent<Game_Nudge>();
				placed.Add(crate);
			}
			break;
		case "hoops":
			setup.isHoopy = true;
			for (int i = 0; i < 3; i++) {
				// Three thin 3 by 3 triggers, 2 units up at z 8, 15 and 22; LoopScript ids follow
				// that order, 0 to 2.
				GameObject hoop = trigger("hoop_" + i, "HoopTrigger", new Vector3(0, 2, 8 + i * 7), new Vector3(3, 3, 0.5f));
				hoop.AddComponent<LoopScript>().id = i;
				placed.Add(hoop);
			}
			break;
		case "drive":
			setup.isDrive = true;
			// car lifts every position by half a unit, so the jeep body is at y 0.5, level with
			// area_jeep1_pos.
			GameObject jeep = car("static_jeep_1", new Vector3(4, 0, 4));
			point("area_jeep1_pos", 4, 0.5f, 4);
			point("posTarg", 4, 2, -2).transform.parent = jeep.transform;
			point("posTargFixed", 4, 3, -4).transform.parent = jeep.transform;
			placed.Add(jeep);
			break;
		}
		// The drop zone exists in every mission but is printed only for these.
		if (setup.isRescue || setup.isMagnet || setup.hercUsesDropPoint || setup.isTransport || setup.isTutorial) {
			placed.Add(setup.droppoint);
		}

		// The airport points run along z at 0, 20 and 30; in the tutorial mid and end are
		// deactivated, so GameObject.Find returns only start_point.
		GameObject airport = new GameObject("airport");
		point("start_point", 0, 0, 0).transform.parent = airport.transform;
		point("mid_point", 0, 0, 20).transform.parent = airport.transform;
		point("end_point", 0, 0, 30).transform.parent = airport.transform;
		if (setup.isTutorial) {
			airport.transform.FindChild("mid_point").gameObject.SetActive(false);
			airport.transform.FindChild("end_point").gameObject.SetActive(false);
		}
		// True for parachute and rescue, and for level 20 in any mission; the wind point sits at
		// (-10,5,0) facing +x.
		if (windy(mission, level)) {
			GameObject wind = point("wind_point", -10, 5, 0);
			wind.transform.parent = airport.transform;
			wind.transform.forward = Vector3.right;
			wind.transform.localScale = new Vector3(0.2f, 1, 1);
		}

		// Built last, so every other scene object exists when its components wake; inserting at
		// index 0 makes it print first.
		GameObject heli = chinook();
		placed.Insert(0, heli);
		// As the layers would: the hull meets neither the wrecking ball, the magnet nor the spikes, and
		// spikes pass through each other and the magnet.
		Motorcycle_Controller m = heli.GetComponent<Motorcycle_Controller>();
		Physics.IgnoreCollision(heli.collider, m.wreckingBall.collider);
		Physics.IgnoreCollision(heli.collider, m.magnetObject.collider);
		// Every pair of spikes is passed twice, once from each side.
		foreach (Collider spike in spikes) {
			Physics.IgnoreCollision(heli.collider, spike);
			Physics.IgnoreCollision(m.magnetObject.collider, spike);
			foreach (Collider other in spikes) Physics.IgnoreCollision(spike, other);
		}
	}

	/// <summary>
	/// A static 1-unit box tagged PhysObj, used by the missile mission and by the herc level 3
	/// blockage; it lists itself in placed.
	/// </summary>
	static void missileTarget(string name, Vector3 position)
	{
		GameObject target = box(name, 0, position, Vector3.one, false);
		target.tag = "PhysObj";
		target.AddComponent<MeshRenderer>();
		target.AddComponent<Game_Missile>();
		placed.Add(target);
	}

	/// <summary>
	/// Runs on every Build, so each build registers the two templates again; each component is
	/// added after its object is registered.
	/// </summary>
	static void registerPrefabs()
	{
		GameObject parachuter = new GameObject("parachuter");
		Engine.RegisterPrefab("parachuter", parachuter);
		parachuter.AddComponent<Parachuter>();
		GameObject missile = new GameObject("missile");
		Engine.RegisterPrefab("missile", missile);
		missile.AddComponent<Missile>();
	}

	/// <summary>
	/// A bare named object at a world position; every other maker here starts from it.
	/// </summary>
	static GameObject point(string name, float x, float y, float z)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	/// <summary>
	/// Parents first, then sets localPosition, so x, y and z are relative to the parent.
	/// </summary>
	static GameObject child(GameObject parent, string name, float x, float y, float z)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent.transform;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static TextMesh text(GameObject parent, string name)
	{
		return child(parent, name, 0, 0, 0).AddComponent<TextMesh>();
	}

	/// <summary>
	/// size is the collider's full extent, so the ground at y -1 with height 2 has its top at y 0;
	/// without moves the box gets no Rigidbody and stays static.
	/// </summary>
	static GameObject box(string name, int layer, Vector3 position, Vector3 size, bool moves)
	{
		GameObject g = point(name, position.x, position.y, position.z);
		g.layer = layer;
		g.AddComponent<BoxCollider>().size = size;
		if (moves) g.AddComponent<Rigidbody>();
		return g;
	}

	/// <summary>
	/// Triggers are always on layer 0 and never get a Rigidbody.
	/// </summary>
	static GameObject trigger(string name, string tag, Vector3 position, Vector3 size)
	{
		GameObject g = box(name, 0, position, size, false);
		g.tag = tag;
		g.collider.isTrigger = true;
		return g;
	}

	/// <summary>
	/// A 4 by 2 by 4 pad with beacons at local x -2 and 2 and a hidden walkway cube; the beacons
	/// are read back by child index, so they must be the first two children made.
	/// </summary>
	static BoardingTriggers boarding(string name, string tag, Vector3 position)
	{
		GameObject g = trigger(name, tag, position, new Vector3(4, 2, 4));
		g.AddComponent<MeshRenderer>();
		for (int i = 0; i < 2; i++) child(g, "beacon", i * 4 - 2, 1, 2);
		child(g, "walkway_cube", 0, 0, -2).AddComponent<HideMesh>();
		BoardingTriggers b = g.AddComponent<BoardingTriggers>();
		b.beacons = new GameObject[] { g.transform.GetChild(0).gameObject, g.transform.GetChild(1).gameObject };
		return b;
	}

	/// <summary>
	/// Adds an empty AnimationClip under each name given, and, unlike the other makers, lists the
	/// object in placed itself.
	/// </summary>
	static GameObject person(string name, Vector3 position, params string[] clips)
	{
		GameObject g = point(name, position.x, position.y, position.z);
		Animation a = g.AddComponent<Animation>();
		foreach (string clip in clips) a.AddClip(new AnimationClip(), clip);
		placed.Add(g);
		return g;
	}

	/// <summary>A four-wheeled vehicle: body, cabin, fork and four wheels with their suspensions.</summary>
	static GameObject car(string name, Vector3 position)
	{
		// Callers pass the ground point; the body is lifted half a unit above it.
		GameObject g = point(name, position.x, position.y + 0.5f, position.z);
		g.tag = "PhysObj";
		g.AddComponent<BoxCollider>().size = new Vector3(1, 0.4f, 1.8f);
		g.AddComponent<Rigidbody>().mass = 2f;
		// CarScript wakes before any of its parts are made; the fields below are set after its
		// Awake.
		g.AddComponent<AIDriver>();
		CarScript script = g.AddComponent<CarScript>();
		script.cabin = child(g, "cabin", 0, 0.3f, 0.3f);
		script.forkRear = child(g, "fork_rear", 0, -0.2f, -0.7f);
		GameObject sparks = child(g, "sparks", 0, 0, 0);
		script.sparker = sparks.AddComponent<ParticleSystem>();
		// The sparks object is switched off only after its ParticleSystem is attached.
		sparks.SetActive(false);
		script.suspensionFL = wheel(g, "wheel_fl", -0.5f, 0.7f);
		script.suspensionFR = wheel(g, "wheel_fr", 0.5f, 0.7f);
		script.suspensionRL = wheel(g, "wheel_rl", -0.5f, -0.7f);
		script.suspensionRR = wheel(g, "wheel_rr", 0.5f, -0.7f);
		return g;
	}

	/// <summary>
	/// Each suspension sits 0.1 below the body centre, with its tyre child another 0.2 lower.
	/// </summary>
	static Suspension wheel(GameObject car, string name, float x, float z)
	{
		Suspension s = child(car, name, x, -0.1f, z).AddComponent<Suspension>();
		s.vanityObject = child(s.gameObject, name + "_tyre", 0, -0.2f, 0);
		return s;
	}

	/// <summary>The on-screen objects: toasts, controls, HUD, instructions, sound, sky, brief, camera.</summary>
	static void buildScreen()
	{
		GameObject persistent = new GameObject("persistent");
		Persistent p = persistent.AddComponent<Persistent>();
		p.toastText = text(persistent, "toast");
		p.exitText = text(persistent, "exit_screen");
		p.mat_notslippy = new PhysicMaterial();

		GameObject controls = new GameObject("controls");
		ControlHandler c = controls.AddComponent<ControlHandler>();
		c.throttleStick = child(controls, "throttle_stick", 0, 0, 0).AddComponent<ThrottleStick>();
		c.joystick = child(controls, "joystick", 0, 0, 0).AddComponent<Joystick>();
		c.btn_fire = child(controls, "btn_fire", 0, 0, 0);
		c.btnRotLeft = child(controls, "btn_rot_left", 0, 0, 0);
		c.btnRotRight = child(controls, "btn_rot_right", 0, 0, 0);
		c.btnRotLeft2 = child(controls, "btn_rot_left2", 0, 0, 0);
		c.btnRotRight2 = child(controls, "btn_rot_right2", 0, 0, 0);

		GameObject hud = new GameObject("hud");
		MooHud h = hud.AddComponent<MooHud>();
		h.missionText = text(hud, "mission_line");
		h.radar_quad = child(hud, "radar", 0, 0, 0);
		h.radar_quad.AddComponent<MeshRadar>();
		h.velo_quad = child(hud, "velocity", 0, 0, 0);
		h.altimeter_quad = child(hud, "altimeter", 0, 0, 0);
		// TextMesh is added before HUDFPS, so the text exists when HUDFPS wakes.
		child(hud, "fps", 0, 0, 0).AddComponent<TextMesh>().gameObject.AddComponent<HUDFPS>();
		hud.AddComponent<MoreGamesLink>();

		GameObject instructor = new GameObject("instructor");
		Instructor i = instructor.AddComponent<Instructor>();
		i.instructionText = text(instructor, "instruction");
		i.iconText = text(instructor, "instruction_icon");

		SoundHandler s = new GameObject("sound").AddComponent<SoundHandler>();
		// Each clip is empty and carries only its name.
		s.clip_typewriter = new AudioClip { name = "typewriter" };
		s.clip_gear_up = new AudioClip { name = "gear_up" };
		s.clip_gear_down = new AudioClip { name = "gear_down" };
		s.clip_stall = new AudioClip { name = "stall" };
		s.clip_touch = new AudioClip { name = "touch" };
		s.clip_water_external = new AudioClip { name = "water" };

		GameObject sky = new GameObject("sky");
		// The sun is a Light on a child 50 units above the sky object.
		sky.AddComponent<DayNightManager>().sun = child(sky, "sun", 0, 50, 0).AddComponent<Light>();

		GameObject brief = new GameObject("brief");
		BriefReader b = brief.AddComponent<BriefReader>();
		// MooSubText is added and wakes before the TextMesh on the same object exists.
		b.titleFont = child(brief, "brief_title", 0, 0, 0).AddComponent<MooSubText>();
		b.titleFont.gameObject.AddComponent<TextMesh>();
		b.contentFont = child(brief, "brief_text", 0, 0, 0).AddComponent<MooSubText>();
		b.contentFont.gameObject.AddComponent<TextMesh>();

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		CameraFollow2D follow = cam.AddComponent<CameraFollow2D>();
		follow.rain = child(cam, "rain", 0, 0, 0);
		// Rain starts off; only level 20 enables it through setup.
		follow.rain.SetActive(false);
		cam.AddComponent<Foggy>();
	}

	/// <summary>Ground (layer 4) and sea (tag "Water"), with one of each scene component.</summary>
	static void buildWorld(string mission)
	{
		// The ground top is at y 0 from z -100 to 40; the sea top is at y -1 from z 40 to 140, so
		// the two meet at z 40 with the sea a unit lower.
		box("ground", GROUND_LAYER, new Vector3(0, -1, -30), new Vector3(200, 2, 140), false);
		box("sea", GROUND_LAYER, new Vector3(0, -2, 90), new Vector3(200, 2, 100), false).tag = "Water";
		// The hangar's 2-high box centred at y 1 stands on the ground.
		box("hangar", GROUND_LAYER, new Vector3(-10, 1, 10), new Vector3(4, 2, 4), false);
		// Covers x 40 to 100, y -5 to 15 and z -100 to 100.
		trigger("no_fly_zone", "OOBTrigger", new Vector3(70, 5, 0), new Vector3(60, 20, 200));

		point("boat", 10, -1, 60).AddComponent<BoatScript>();
		point("sign", 6, 1, 4).AddComponent<Billboarder>();
		GameObject light = point("blinking_light", -6, 3, 4);
		light.AddComponent<MeshRenderer>();
		light.AddComponent<Blinky>();
		GameObject grass = point("grass", -4, 0, -4);
		grass.AddComponent<ParticleEmitter>();
		grass.AddComponent<ParticleRenderer>();
		FastGrass f = grass.AddComponent<FastGrass>();
		// The count matches the three positions added below; the three lists are filled in step,
		// giving tufts at x -4, -3 and -2.
		f.packedGrassCount = 3;
		for (int i = 0; i < 3; i++) {
			f.xPositions.Add(-4 + i);
			f.yPositions.Add(0);
			f.zPositions.Add(-4);
		}
		point("campfire", 8, 0, -6).AddComponent<Fire>();
		point("helper_mesh", 0, 0, -8).AddComponent<MeshRenderer>().gameObject.AddComponent<HideMesh>();
	}

	/// <summary>The chinook with every part Motorcycle_Controller reads.</summary>
	static GameObject chinook()
	{
		// The hull, centred 0.05 higher and 0.7 tall, spans world y 0.5 to 1.2.
		GameObject heli = point("chinook", 0, 0.8f, 0);
		BoxCollider hull = heli.AddComponent<BoxCollider>();
		hull.center = new Vector3(0, 0.05f, 0);
		hull.size = new Vector3(0.8f, 0.7f, 2.2f);
		Rigidbody body = heli.AddComponent<Rigidbody>();
		body.mass = 0.8f;
		heli.AddComponent<AudioSource>();

		// The controller wakes with empty defaults; every field below is set after its Awake.
		Motorcycle_Controller m = heli.AddComponent<Motorcycle_Controller>();
		m.body = body;
		m.wheel_front_left = child(heli, "wheel_fl", -0.3f, -0.2f, 0.8f).AddComponent<WheelCollider>();
		m.wheel_front_right = child(heli, "wheel_fr", 0.3f, -0.2f, 0.8f).AddComponent<WheelCollider>();
		m.wheel_rear_left = child(heli, "wheel_rl", -0.3f, -0.2f, -0.8f).AddComponent<WheelCollider>();
		m.wheel_rear_right = child(heli, "wheel_rr", 0.3f, -0.2f, -0.8f).AddComponent<WheelCollider>();
		m.wheels1 = child(heli, "gear_front", 0, -0.15f, 0.8f);
		m.wheels2 = child(heli, "gear_rear", 0, -0.15f, -0.8f);
		m.HeliPuffer = child(heli, "heli_puffer", 0, -0.2f, 0);
		m.waterTrail1 = child(heli, "water_trail_1", -0.4f, -0.2f, 0);
		m.waterTrail2 = child(heli, "water_trail_2", 0.4f, -0.2f, 0);
		m.waterTrailMiddle = child(heli, "water_trail_middle", 0, -0.2f, 0);
		m.tracerMat = new Material();
		m.cockpitObject = child(heli, "cockpit", 0, 0.2f, 0.8f);
		m.backMan1 = child(heli, "back_man_1", -0.2f, 0, -0.6f);
		m.backMan2 = child(heli, "back_man_2", 0.2f, 0, -0.6f);
		m.rearDoorObject = child(heli, "rear_door", 0, -0.1f, -1.1f);
		// Ordered from farthest, 3 behind the centre, to nearest, 1 behind.
		m.walkPoints = new GameObject[] {
			child(heli, "ctarg_3", 0, -0.2f, -3f), child(heli, "ctarg_2", 0, -0.2f, -2f), child(heli, "ctarg_1", 0, -0.2f, -1f)
		};
		m.finalTargetObject = child(heli, "final_target", 0, -0.2f, 0);
		// first_target lies beyond all walk points at -3.5; final_target is at the centre.
		m.firstTartetObject = child(heli, "first_target", 0, -0.2f, -3.5f);
		m.camTargPos = child(heli, "cam_pos", 0, 2, -6);
		m.camTargPosUP = child(heli, "cam_pos_up", 0, 3, -6);
		m.camTargPosRight = child(heli, "cam_pos_right", 4, 1, 0);
		m.camTargPosLeft = child(heli, "cam_pos_left", -4, 1, 0);
		m.camTargPosFixed = child(heli, "cam_pos_fixed", 0, 2, -6);

		// Two chains of four links, A at x -0.1 and B at 0.1, hung at y -0.3, -0.6, -0.9 and -1.1;
		// each link joins the one passed as above, so these calls must run top down.
		m.chainTopA = chainLink(heli, "chain_top_a", -0.1f, -0.3f, null);
		m.chainTopB = chainLink(heli, "chain_top_b", 0.1f, -0.3f, null);
		m.chainMidA = chainLink(heli, "chain_mid_a", -0.1f, -0.6f, m.chainTopA);
		m.chainMidB = chainLink(heli, "chain_mid_b", 0.1f, -0.6f, m.chainTopB);
		m.chainBottomA = chainLink(heli, "chain_bottom_a", -0.1f, -0.9f, m.chainMidA);
		m.chainBottomB = chainLink(heli, "chain_bottom_b", 0.1f, -0.9f, m.chainMidB);
		m.chainExtraA = chainLink(heli, "chain_extra_a", -0.1f, -1.1f, m.chainBottomA);
		m.chainExtraB = chainLink(heli, "chain_extra_b", 0.1f, -1.1f, m.chainBottomB);
		// The magnet and wrecking ball hang together at -1.3, each with a vanity object at the
		// same place; the magnet is kinematic, the ball a free 5-unit mass against the hull's 0.8.
		m.magnetObject = child(heli, "magnet", 0, -1.3f, 0);
		m.magnetObject.AddComponent<Rigidbody>().isKinematic = true;
		m.magnetObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.2f, 0.4f);
		m.magnetVanity = child(heli, "magnet_vanity", 0, -1.3f, 0);
		m.wreckingBall = child(heli, "wrecking_ball", 0, -1.3f, 0);
		m.wreckingBall.tag = "IgnorePlane";
		m.wreckingBall.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
		m.wreckingBall.AddComponent<Rigidbody>().mass = 5f;
		m.wreckingVanity = child(heli, "wrecking_vanity", 0, -1.3f, 0);
		m.rope = child(heli, "rope", 0, -0.3f, 0);
		m.ropeMarker = child(heli, "rope_marker", 0, -0.3f, 0);

		// Slightly larger than the hull (1 by 0.4 by 2.4 against 0.8 by 0.7 by 2.2).
		BoxCollider sensor = child(heli, "body_trigger", 0, 0, 0).AddComponent<BoxCollider>();
		sensor.isTrigger = true;
		sensor.center = new Vector3(0, 0.15f, 0);
		sensor.size = new Vector3(1f, 0.4f, 2.4f);
		sensor.gameObject.AddComponent<BodyTrigger>();
		BoxCollider location = child(heli, "location", 0, 0, 0).AddComponent<BoxCollider>();
		location.isTrigger = true;
		location.size = new Vector3(0.5f, 0.5f, 0.5f);
		// The chinook's own position marker reuses BoardingTriggers with isLocation set.
		location.gameObject.AddComponent<BoardingTriggers>().isLocation = true;
		return heli;
	}

	/// <summary>Top links ride the chinook; the others hang from the link above.</summary>
	static GameObject chainLink(GameObject heli, string name, float x, float y, GameObject above)
	{
		// A link below needs the Rigidbody of the link above to exist already; top links are
		// kinematic and move with the chinook, lower ones get drag 4 and a CharacterJoint.
		GameObject link = child(heli, name, x, y, 0);
		Rigidbody rb = link.AddComponent<Rigidbody>();
		if (above == null) {
			rb.isKinematic = true;
		} else {
			rb.drag = 4f;
			link.AddComponent<CharacterJoint>().connectedBody = above.rigidbody;
		}
		return link;
	}
}
