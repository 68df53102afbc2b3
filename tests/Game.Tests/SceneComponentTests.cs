// The scene components whose code is all in src/: each in the host's level or a small scene of its own.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SceneComponentTests
{
	/// <summary>Records the fog state its camera renders with.</summary>
	class FogProbe : MonoBehaviour
	{
		public bool fogInRender;
		/// <summary>
		/// OnPreRender runs just before this camera draws, so the probe records the fog setting in
		/// force during that render and not its value after the frame.
		/// </summary>
		void OnPreRender() { fogInRender = RenderSettings.fog; }
	}

	static void newScene()
	{
		// Time.timeScale is reset to 1 so that behaviour counted in frames runs at normal speed,
		// whatever scale another test left behind.
		Engine.Clear();
		Time.timeScale = 1f;
	}

	[Fact]
	public void BoatSailsEachStepAndCleanupPutsItBack()
	{
		Steps.Start("hoops");
		// The boats list is static and outlives each test, so it is emptied here to drop entries
		// from earlier tests.
		BoatScript.boats.Clear();
		Transform boat = GameObject.Find("boat").transform;
		Play.Frames(25);
		// After 25 steps the boat has moved from z 60 to 61 and turned 1 degree, so cleanup has to
		// restore both its position and its rotation.
		Assert.Equal(61f, boat.position.z, 3);
		Assert.Equal(1f, boat.localEulerAngles.y, 3);
		BoatScript.cleanup();
		Assert.Equal(new Vector3(10, -1, 60), boat.position);
		Assert.Equal(0f, boat.localEulerAngles.y, 3);
	}

	[Fact]
	public void SignsWithin100UnitsOfThePlayerFaceTheCamera()
	{
		// The billboarder list is static, so it is cleared before the level loads to drop signs
		// left over from earlier tests.
		Billboarder.billboarderList.Clear();
		Steps.Start("hoops");
		GameObject far = new GameObject("far_sign");
		// Placed about 120 units away, outside the 100-unit range, so this sign should keep its
		// default forward facing.
		far.transform.position = new Vector3(120, 1, 4);
		far.AddComponent<Billboarder>();
		Play.Frames(50);
		Transform sign = GameObject.Find("sign").transform;
		Assert.True(Vector3.Angle(sign.forward, Camera.main.transform.position - sign.position) < 1f);
		// The near sign is also scaled to 0.8 while it faces the camera.
		Assert.Equal(0.8f, sign.localScale.x, 5);
		Assert.Equal(Vector3.forward, far.transform.forward);
	}

	/// <summary>
	/// Advances one frame per character and writes "1" when the renderer is enabled and "0" when it
	/// is not.
	/// </summary>
	static string blinks(MeshRenderer light, int frames)
	{
		string shown = string.Empty;
		for (int i = 0; i < frames; i++) {
			Play.Frames(1);
			shown += light.enabled ? "1" : "0";
		}
		return shown;
	}

	[Fact]
	public void LightBlinksFiveOfEverySixtyStepsButNotWhenDayNightIsOne()
	{
		Steps.Start("hoops");
		GameObject.Find("level_setup").GetComponent<DeleteTestStuff>().dayNight = 0.5f;
		Play.Frames(1);
		MeshRenderer light = GameObject.Find("blinking_light").GetComponent<MeshRenderer>();
		// Sampling starts one step into the cycle, so the five lit steps show up as four at the
		// start and one at the end of the sixty.
		Assert.Equal("1111" + new string('0', 55) + "1", blinks(light, 60));

		// After a fresh start dayNight is not set to 0.5, and the light stays dark for a whole
		// sixty-step cycle.
		Steps.Start("hoops");
		Play.Frames(1);
		light = GameObject.Find("blinking_light").GetComponent<MeshRenderer>();
		Assert.Equal(new string('0', 60), blinks(light, 60));
	}

	[Fact]
	public void GrassIsPlacedFromItsListsAndShownOnlyNearThePlayer()
	{
		Steps.Start("hoops");
		Play.Frames(5);
		GameObject grass = GameObject.Find("grass");
		Particle[] blades = grass.GetComponent<ParticleEmitter>().particles;
		Assert.Equal(3, blades.Length);
		for (int i = 0; i < 3; i++) {
			// The blades lie along x at -4, -3 and -2 with z -4, and each is raised by half its
			// size so it rests on the ground.
			Assert.Equal(new Vector3(-4 + i, blades[i].size / 2, -4), blades[i].position);
			Assert.InRange(blades[i].size, 0.5f, 0.75f);
		}
		ParticleRenderer shown = grass.GetComponent<ParticleRenderer>();
		// There is one uv tile for each of the three blades.
		Assert.Equal(3, shown.uvTiles.Length);
		Assert.True(shown.enabled);
		// Moving the player to (-90, 0.3, -90) hides the grass within one frame, and moving back
		// to the origin shows it again.
		Play.Move(-90, 0.3f, -90);
		Play.Frames(1);
		Assert.False(shown.enabled);
		Play.Move(0, 0.3f, 0);
		Play.Frames(1);
		Assert.True(shown.enabled);
	}

	[Fact]
	public void FireGoesOutOnItsStep125()
	{
		newScene();
		GameObject fire = new GameObject("campfire");
		fire.AddComponent<Fire>();
		// The fire is still active after 124 steps and is switched off on the 125th.
		for (int i = 0; i < 124; i++) Engine.Frame();
		Assert.True(fire.activeSelf);
		Engine.Frame();
		Assert.False(fire.activeSelf);
	}

	[Fact]
	public void FogIsOnOnlyWhileItsCameraRenders()
	{
		newScene();
		RenderSettings.fog = false;
		GameObject foggy = new GameObject("foggy_camera");
		foggy.AddComponent<Camera>();
		foggy.AddComponent<Foggy>();
		FogProbe inFoggy = foggy.AddComponent<FogProbe>();
		GameObject other = new GameObject("other_camera");
		other.AddComponent<Camera>();
		FogProbe inOther = other.AddComponent<FogProbe>();
		// Fog is on for the foggy camera's render, off for the other camera's, and off again after
		// the frame, so Foggy turns it on only around its own camera.
		Engine.Frame();
		Assert.True(inFoggy.fogInRender);
		Assert.False(inOther.fogInRender);
		Assert.False(RenderSettings.fog);
	}

	static GameObject helperMesh(string name)
	{
		GameObject g = new GameObject(name);
		g.AddComponent<MeshRenderer>();
		g.AddComponent<BoxCollider>();
		// HideMesh is added last, after the renderer and collider it acts on already exist.
		g.AddComponent<HideMesh>();
		return g;
	}

	[Fact]
	public void HelperMeshesAreHiddenAndOnlyTheWalkwayLosesItsCollider()
	{
		newScene();
		GameObject helper = helperMesh("helper_mesh");
		GameObject walkway = helperMesh("walkway_cube");
		Engine.Frame();
		Assert.False(helper.renderer.enabled);
		Assert.False(walkway.renderer.enabled);
		Assert.True(helper.collider.enabled);
		// The two objects differ only in their names, so the collider being turned off depends on
		// the name alone.
		Assert.False(walkway.collider.enabled);
	}

	[Fact]
	public void FpsCounterShowsTheRateEachHalfSecondAndTurnsOffWithoutATextMesh()
	{
		newScene();
		TextMesh fps = new GameObject("fps").AddComponent<TextMesh>();
		fps.gameObject.AddComponent<HUDFPS>();
		HUDFPS lost = new GameObject("no_text").AddComponent<HUDFPS>();
		// Nothing is written for 24 steps and "50.00 FPS" appears on the 25th: 25 frames in half a
		// second is 50 frames per second.
		for (int i = 0; i < 24; i++) Engine.Frame();
		Assert.Equal(string.Empty, fps.text);
		Engine.Frame();
		Assert.Equal("50.00 FPS", fps.text);
		// An HUDFPS with no TextMesh on its object disables itself.
		Assert.False(lost.enabled);
	}

	[Fact]
	public void DoorsOpenToTheirAnglesWithTheWaterAndResetToClosed()
	{
		newScene();
		// The static self is cleared so that the new DoorManager can take that place.
		DoorManager.self = null;
		DoorManager house = new GameObject("house").AddComponent<DoorManager>();
		// Sets every public instance field declared on DoorManager to a new GameObject named after
		// the field, so all the doors and water objects exist without a scene; DeclaredOnly leaves
		// out inherited fields.
		foreach (FieldInfo f in typeof(DoorManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
			f.SetValue(house, new GameObject(f.Name));
		}
		Engine.Frame();
		Dictionary<GameObject, float> open = new Dictionary<GameObject, float> {
			{ house.door_bedroom, 90 }, { house.door_bathroom, 288 }, { house.door_cupboard, 240 }, { house.door_downstairs, 84 },
			{ house.door_cupboards_topfront_left, 123 }, { house.door_cupboards_topfront_right, -106 },
			{ house.door_cupboards_topback_left, 106 }, { house.door_cupboards_topback_right, -123 },
			{ house.door_cupboards_bottomfront_left, 129 }, { house.door_cupboards_bottomfront_middle, -64 },
			{ house.door_cupboards_bottomfront_right, -100 }, { house.door_cupboards_bottomback_left, 12 },
			{ house.door_cupboards_bottomback_middle, 12 }, { house.door_cupboards_bottomback_right, -11 }
		};

		DoorManager.openAll();
		foreach (KeyValuePair<GameObject, float> door in open) {
			// localEulerAngles reports angles from 0 to 360, so the expected values are folded
			// into that range, for example -106 becomes 254.
			Assert.Equal(new Vector3(0, (door.Value + 360) % 360, 0), door.Key.transform.localEulerAngles, new AngleComparer());
		}
		Assert.True(house.water_top.activeSelf && house.water_bottom.activeSelf);

		DoorManager.resetDoors();
		foreach (GameObject door in open.Keys) Assert.Equal(Vector3.zero, door.transform.localEulerAngles);
		Assert.False(house.water_top.activeSelf || house.water_bottom.activeSelf);
	}

	class AngleComparer : IEqualityComparer<Vector3>
	{
		/// <summary>
		/// Two vectors count as equal when they are less than 0.01 apart.
		/// </summary>
		public bool Equals(Vector3 a, Vector3 b) { return (a - b).magnitude < 0.01f; }
		/// <summary>
		/// A constant hash keeps any hash-based use from separating vectors that this comparer
		/// treats as equal.
		/// </summary>
		public int GetHashCode(Vector3 v) { return 0; }
	}
}
