// Stand-in for the Unity engine (not Unity): the player loop that a host drives, time, input, screen,
// application, PlayerPrefs, the log and the gizmo "renderer", which writes one line a draw.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// The host's entry: loads a scene from its builder and plays fixed 0.02 s frames. Each frame: Awake for
	/// behaviours not yet awake on active objects, Start, FixedUpdate, Update, coroutines, OnGUI; then time
	/// advances, key presses clear and a requested level load happens.
	/// </summary>
	public static class EngineHost
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static int frame;
		internal static float levelLoadTime;
		static Action builder;
		static bool loadRequested;

		/// <summary>Clears time, input and PlayerPrefs, as a new start of the player.</summary>
		public static void Reset()
		{
			frame = 0;
			Input.Reset();
			PlayerPrefs.DeleteAll();
		}

		public static void Load(Action sceneBuilder)
		{
			builder = sceneBuilder;
			objects.Clear();
			routines.Clear();
			levelLoadTime = Time.time;
			loadRequested = false;
			builder();
		}

		internal static void RequestLoad() { loadRequested = true; }

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		static void Run(List<MonoBehaviour> behaviours, string callback)
		{
			foreach (MonoBehaviour b in behaviours)
				if (b && b.started && b.enabled && b.gameObject.activeInHierarchy) b.Call(callback);
		}

		/// <summary>Awake, once a behaviour; SetActive calls it at once for an object that it activates, as Unity does.</summary>
		internal static void Awaken(IEnumerable<MonoBehaviour> behaviours)
		{
			foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken).ToList())
			{
				b.awoken = true;
				b.Call("Awake");
			}
		}

		public static void Frame()
		{
			List<MonoBehaviour> behaviours = Behaviours();
			Awaken(behaviours);
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy))
			{
				b.started = true;
				b.Call("Start");
			}
			Run(behaviours, "FixedUpdate");
			Run(behaviours, "Update");
			foreach (Coroutine c in routines.ToArray())
			{
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) routines.Remove(c);
				else if (c.frame < frame && Time.time >= c.until - 0.0001f) c.Step();
			}
			Run(behaviours, "OnGUI");
			frame++;
			Input.keysDown.Clear();
			if (loadRequested) Load(builder);
		}

		/// <summary>The editor's scene view: OnDrawGizmos on every behaviour of an active object.</summary>
		public static void DrawGizmos()
		{
			foreach (MonoBehaviour b in Behaviours()) b.Call("OnDrawGizmos");
		}

		/// <summary>Physics' part: other entered trigger; heard only while the trigger is enabled and active.</summary>
		public static void TriggerEnter(Collider trigger, Collider other)
		{
			if (trigger.enabled && trigger.gameObject.activeInHierarchy)
				trigger.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static class Time
	{
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float deltaTime { get { return fixedDeltaTime; } }
		public static float time { get { return (float)(EngineHost.frame * 0.02); } }
		public static float timeSinceLevelLoad { get { return time - EngineHost.levelLoadTime; } }
	}

	public enum KeyCode { C, R, PageUp, PageDown }

	/// <summary>Set by the host: axes and buttons hold until changed, key presses last one frame.</summary>
	public static class Input
	{
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static HashSet<string> buttons = new HashSet<string>();
		internal static HashSet<string> keysDown = new HashSet<string>();
		public static Vector3 acceleration;

		internal static void Reset()
		{
			axes.Clear();
			buttons.Clear();
			keysDown.Clear();
			acceleration = Vector3.zero;
		}

		static string Key(string name) { return name.Replace(" ", "").ToLowerInvariant(); }
		public static void PressKey(string name) { keysDown.Add(Key(name)); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString()); }
		public static bool GetKeyDown(string name) { return keysDown.Contains(Key(name)); }
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
	}

	public enum RuntimePlatform { LinuxEditor, Android }

	public static class Application
	{
		public static bool isEditor = true, isPlaying = true;
		public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
		public static int loadedLevel { get { return 0; } }
		/// <summary>Reloads the scene through the host's builder once this frame ends.</summary>
		public static void LoadLevel(int index) { EngineHost.RequestLoad(); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { Console.Error.WriteLine(e.GetType().Name + ": " + e.Message); }
		public static void DrawRay(Vector3 start, Vector3 dir) { Console.Error.WriteLine("DrawRay " + start + " " + dir); }
	}

	public static class Gizmos
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = new Color(1, 1, 1);

		static void Draw(string shape, Vector3 center, string size)
		{
			Console.Error.WriteLine("Gizmo " + shape + " at " + matrix.MultiplyPoint3x4(center) + " size " + size + " " + color);
		}

		public static void DrawCube(Vector3 center, Vector3 size) { Draw("cube", center, size.ToString()); }
		public static void DrawSphere(Vector3 center, float radius) { Draw("sphere", center, radius.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
	}
}
