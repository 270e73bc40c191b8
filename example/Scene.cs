/*
 * Builds the whole scene in one call and records in static fields the objects that Play reads.
 * Build makes the bike with its axles, wheels, handlebar, brake light, particles, sounds, body and
 * rider. It then adds the camera with two views and a line-of-sight wall, a nitro trigger, and two
 * transports switched by a path trigger. Last come a traffic car on waypoints, the HUD with
 * health, score and readout, a map pointer and a turret. Later sections assign objects made
 * earlier, such as the bike and rider, to their fields, so those must exist first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The one scene, as the editor would load it: every script of src/ on its object with its inspector
/// fields set. The fields below keep the objects that the host reads and drives.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Null until Build runs.
	/// </summary>
	public static GameObject bike, hud, panel, barrier;
	public static MotorControl motor;
	public static Collider body;
	public static Transform camera, pointer, trafficCar, turret;
	public static Transform[] views, transports, tyres;

	public static void Build()
	{
		bike = new GameObject("Motorcycle");
		bike.AddComponent<Rigidbody>().mass = 200;
		bike.AddComponent<AudioSource>();
		motor = bike.AddComponent<MotorControl>();
		// The axles sit 0.7 m ahead of and behind the bike's origin, 0.3 m up; the wheels below
		// are children placed at each axle's origin.
		motor.axleFront = Child(bike, "AxleFront", new Vector3(0, 0.3f, 0.7f)).transform;
		motor.axlelBack = Child(bike, "AxleBack", new Vector3(0, 0.3f, -0.7f)).transform;
		motor.wheelFront = Child(motor.axleFront.gameObject, "WheelFront", Vector3.zero).transform;
		motor.wheelBack = Child(motor.axlelBack.gameObject, "WheelBack", Vector3.zero).transform;
		motor.bikeSteer = Child(bike, "Handlebar", new Vector3(0, 1, 0.5f)).transform;
		Light brakeLight = Child(bike, "BrakeLight", new Vector3(0, 0.8f, -0.9f)).AddComponent<Light>();
		// Starts dark; Status prints brakeLights[0].intensity as light.
		brakeLight.intensity = 0;
		motor.brakeLights = new[] { brakeLight };
		motor.shiftParticle = Child(bike, "ShiftParticle", new Vector3(0.2f, 0.4f, -1)).AddComponent<ParticleSystem>();
		motor.shiftParticle2 = Child(bike, "ShiftParticle2", new Vector3(-0.2f, 0.4f, -1)).AddComponent<ParticleSystem>();
		motor.switchGear = Child(bike, "GearSound", Vector3.zero).AddComponent<AudioSource>();
		motor.nitro = Child(bike, "NitroSound", Vector3.zero).AddComponent<AudioSource>();
		motor.nitro.volume = 0;
		GameObject bodyObject = Child(bike, "Body", new Vector3(0, 0.6f, 0));
		// Its collider is the one that Play passes to TriggerEnter for enter=.
		bodyObject.tag = "car";
		bodyObject.transform.localScale = new Vector3(0.5f, 1, 2.5f);
		body = bodyObject.AddComponent<BoxCollider>();
		GameObject rider = Child(bike, "Rider", new Vector3(0, 1.4f, -0.2f));
		rider.tag = "Player";
		// Layer 8 lies outside the camera's line-of-sight mask, which holds only layer 9.
		rider.layer = 8;
		rider.AddComponent<BoxCollider>();
		GameObject prefabs = new GameObject("Prefabs");
		// While Prefabs is inactive, Skid is inactive in the hierarchy and GameObject.Find misses
		// it; a copy made by Instantiate takes Skid's own active flag and so starts active.
		prefabs.SetActive(false);
		motor.brakeParticle = Child(prefabs, "Skid", Vector3.zero);
		motor.brakeParticle.AddComponent<ParticleEmitter>();
		motor.brakeSound = new AudioClip { name = "skid" };
		// Seven positions, matched by index to the seven rotations below.
		motor.PlayerPosition = new[] { new Vector3(0, 0, 0), new Vector3(100, 0, 50), new Vector3(-40, 2, 120), new Vector3(200, 0, -30),
			new Vector3(0, 5, 300), new Vector3(-150, 0, 0), new Vector3(60, 1, 60) };
		motor.PlayerRotation = new[] { new Vector3(0, 0, 0), new Vector3(0, 90, 0), new Vector3(0, 180, 0), new Vector3(0, 270, 0),
			new Vector3(0, 45, 0), new Vector3(0, 135, 0), new Vector3(0, 315, 0) };
		panel = new GameObject("BikeControlsBtns");
		// Starts inactive, so Play.Press sends nothing until the panel is shown.
		panel.SetActive(false);
		motor.BikeControlsBtns = panel;
		motor.wheelDrive = JWheelDrive.Back;
		motor.shiftTorque = 150;
		motor.showNormalGizmos = true;

		camera = new GameObject("Main Camera").transform;
		MotorCamera motorCamera = camera.gameObject.AddComponent<MotorCamera>();
		motorCamera.target = bike.transform;
		motorCamera.player = rider.transform;
		// CameraView2 sits 4 m to the bike's right, turned to 270°, so its forward is -x and it
		// faces back at the bike.
		views = new[] { Child(bike, "CameraView1", new Vector3(0, 1.6f, 0.2f)).transform, Child(bike, "CameraView2", new Vector3(4, 1.5f, 0)).transform };
		views[1].localEulerAngles = new Vector3(0, 270, 0);
		motorCamera.cameraSwitchView = views;
		// 1 << 9 is 512, matching only the wall's layer.
		motorCamera.lineOfSightMask = 1 << 9;
		camera.gameObject.AddComponent<RotateCamera>();
		GameObject wall = new GameObject("Wall");
		wall.layer = 9;
		// A wall scaled 20 × 20 × 0.5, 3 m behind the bike's start at the origin.
		wall.transform.position = new Vector3(0, 6, -3);
		wall.transform.localScale = new Vector3(20, 20, 0.5f);
		wall.AddComponent<BoxCollider>();

		GameObject nitro = new GameObject("Nitro");
		nitro.transform.position = new Vector3(0, 0.5f, 20);
		nitro.AddComponent<Nitros>();
		// A trigger 20 m ahead of the start.
		nitro.AddComponent<SphereCollider>().isTrigger = true;

		barrier = new GameObject("Barrier");
		barrier.transform.position = new Vector3(0, 0, 60);
		transports = new[] { Transport("Transport1", new Vector3(10, 0, 40)), Transport("Transport2", new Vector3(-10, 0, 80)) };
		// Transport2 starts hidden; the path trigger at z = 50 lists it to activate, lists
		// Transport1 to deactivate and lists the barrier at z = 60 in disableForSometime.
		transports[1].gameObject.SetActive(false);
		GameObject path = new GameObject("Path");
		path.transform.position = new Vector3(0, 0, 50);
		path.AddComponent<MeshCollider>().isTrigger = true;
		PathActivator activator = path.AddComponent<PathActivator>();
		activator.activate = new[] { transports[1].gameObject };
		activator.deactivate = new[] { transports[0].gameObject };
		activator.disableForSometime = new[] { barrier };

		trafficCar = new GameObject("TrafficCar").transform;
		RotateTyres rotateTyres = trafficCar.gameObject.AddComponent<RotateTyres>();
		tyres = new[] { Child(trafficCar.gameObject, "TyreFront", new Vector3(0, 0.3f, 1.2f)).transform, Child(trafficCar.gameObject, "TyreBack", new Vector3(0, 0.3f, -1.2f)).transform };
		rotateTyres.Tyres = tyres;
		rotateTyres.player = bike;
		rotateTyres.Range = 100;
		hoMove carMove = trafficCar.gameObject.AddComponent<hoMove>();
		// Two waypoints along x = 5, from z = 30 to z = 130.
		carMove.waypoints = new[] { Point(new Vector3(5, 0, 30)), Point(new Vector3(5, 0, 130)) };
		carMove.speed = 10;
		carMove.onStart = true;

		hud = new GameObject("HUD");
		hud.AddComponent<AudioSource>();
		PlayerHealth health = hud.AddComponent<PlayerHealth>();
		health.healthBar = Child(hud, "HealthBar", Vector3.zero);
		health.healthBar.AddComponent<RawImage>();
		// Eleven textures named HealthBar0 to HealthBar10; Status prints the name of the one the
		// bar shows.
		health.healthBarList = new Texture[11];
		for (int i = 0; i < health.healthBarList.Length; i++)
			health.healthBarList[i] = new Texture2D { name = "HealthBar" + i };
		health.bloodSplash = Child(hud, "BloodSplash", Vector3.zero);
		health.bloodSplash.SetActive(false);
		health.bloodScreen = Child(hud, "BloodScreen", Vector3.zero);
		health.bloodScreen.SetActive(false);
		health.showBloodSplash = health.showBloodScreen = true;
		health.SlapHitSound = new AudioClip { name = "slap" };
		health.BulletHitSound = new AudioClip { name = "bullet" };
		health.score = Child(hud, "Score", Vector3.zero).AddComponent<Text>();
		hud.AddComponent<UIResizer>();
		// Status prints this Readout text as readout.
		hud.AddComponent<test>().val = Child(hud, "Readout", Vector3.zero).AddComponent<Text>();

		pointer = new GameObject("MapPointer").transform;
		pointer.position = new Vector3(0, 50, 0);
		PointerFollow follow = pointer.gameObject.AddComponent<PointerFollow>();
		follow.FollowObject = bike;
		follow.x = 2;
		follow.z = -1;

		turret = new GameObject("Turret").transform;
		turret.position = new Vector3(20, 3, 10);
		active gun = turret.gameObject.AddComponent<active>();
		gun.target = rider;
		gun.Range = 60;

		// An empty object with no components; it only gives the scene an object by that name.
		new GameObject("WaveManager");
	}

	static GameObject Child(GameObject parent, string name, Vector3 localPosition)
	{
		// A new object starts at the world origin, and setting parent keeps world position, so
		// localPosition is set after parenting to count from the parent.
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	static Transform Point(Vector3 position)
	{
		// Waypoints are root objects, so they stay where they are put while their mover moves.
		Transform point = new GameObject("Waypoint").transform;
		point.position = position;
		return point;
	}

	/// <summary>A turned transport whose two children each drive 20 m along the world's x axis and back.</summary>
	static Transform Transport(string name, Vector3 position)
	{
		Transform transport = new GameObject(name).transform;
		transport.position = position;
		// Yawed 90°, so local +z points along world +x.
		transport.eulerAngles = new Vector3(0, 90, 0);
		transport.gameObject.AddComponent<TransportController>();
		for (int i = 0; i < 2; i++)
		{
			// The cars sit 6 m apart along local z: for Transport1 at (10, 0, 40) they land at
			// (10, 0, 40) and (16, 0, 40), with waypoints ending at (30, 0, 40) and (36, 0, 40).
			GameObject child = Child(transport.gameObject, name + "Car" + i, new Vector3(0, 0, 6 * i));
			child.transform.localEulerAngles = new Vector3(0, 180, 0);
			hoMove move = child.AddComponent<hoMove>();
			move.waypoints = new[] { Point(child.transform.position), Point(child.transform.position + new Vector3(20, 0, 0)) };
			move.speed = 5;
		}
		return transport;
	}
}
