/*
 * Runs the scene headless from standard input. The constructor resets the engine, chooses editor
 * or Android, stores name=value arguments as PlayerPrefs and builds the scene with isPlaying off.
 * Line applies each word of an input line to Input, to scene objects or to the frame count. It
 * then runs those frames with the stored wheel rpm and ground state forced onto every wheel, and
 * returns Status, one line of values read back from the scene. Main passes each stdin line to Line
 * and prints the result.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the scene as the host: arguments are PlayerPrefs (and "android"), each typed line is one frame
/// (or N with "*N"), and each line gets one status line back.
/// </summary>
public class Play
{
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
	/// <summary>
	/// Set by the rpm=, air and ground words; they persist across lines.
	/// </summary>
	float wheelRpm;
	bool grounded = true;

	public Play(params string[] args)
	{
		EngineHost.Reset();
		Application.isEditor = !args.Contains("android");
		Application.platform = Application.isEditor ? RuntimePlatform.LinuxEditor : RuntimePlatform.Android;
		Screen.width = 1280;
		Screen.height = 960;
		// Splitting at the first '=' lets a value contain '=', and arguments without one, such as
		// "android", are skipped: "Level=3" gives SetInt("Level", 3), while "Name=a=b" gives
		// SetString("Name", "a=b").
		foreach (string[] pref in args.Select(a => a.Split('=', 2)).Where(p => p.Length == 2))
		{
			if (int.TryParse(pref[1], out int number)) PlayerPrefs.SetInt(pref[0], number);
			else PlayerPrefs.SetString(pref[0], pref[1]);
		}
		// Load and DrawGizmos run with isPlaying false, as in the editor before play.
		Application.isPlaying = false;
		EngineHost.Load(Scene.Build);
		EngineHost.DrawGizmos();
		Application.isPlaying = true;
	}

	/// <summary>
	/// Invariant culture parses "0.5" the same on every locale; the empty value of a bare word
	/// throws FormatException here.
	/// </summary>
	static float Number(string text) { return float.Parse(text, Invariant); }

	public string Line(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		foreach (string word in words)
		{
			string[] pair = word.Split('=', 2);
			string value = pair.Length == 2 ? pair[1] : "";
			switch (pair[0])
			{
				// Line does not reset axes or tilt, so they keep their values on later lines until
				// set again.
				case "Horizontal": case "Vertical": Input.axes[pair[0]] = Number(value); break;
				case "tilt":
					float[] tilt = value.Split(',').Select(Number).ToArray();
					Input.acceleration = new Vector3(tilt[0], tilt[1], tilt[2]);
					break;
				case "Jump": Input.buttons.Add("Jump"); break;
				case "C": case "R": Input.PressKey(word); break;
				case "PageUp": Input.PressKey("page up"); break;
				case "PageDown": Input.PressKey("page down"); break;
				case "Left": Press("LeftPressed"); break;
				case "Right": Press("RightPressed"); break;
				case "Race": Press("RacePressed"); break;
				case "Brake": Press("BrakePressed"); break;
				case "Release": Press("StopAll"); break;
				// For example, velocity=10 with the bike facing +z sets (0, 0, 10).
				case "velocity": Scene.bike.rigidbody.velocity = Scene.bike.transform.forward * Number(value); break;
				case "rpm": wheelRpm = Number(value); break;
				case "air": grounded = false; break;
				case "ground": grounded = true; break;
				case "enter": EngineHost.TriggerEnter(GameObject.Find(value).collider, Scene.body); break;
				case "prone": Scene.hud.GetComponent<PlayerHealth>().NotHitWhenProne = bool.Parse(value); break;
				case "screen":
					string[] size = value.Split('x');
					Screen.width = int.Parse(size[0]);
					Screen.height = int.Parse(size[1]);
					Scene.hud.SendMessage("SizeResolution", new Vector2(Screen.width, Screen.height));
					break;
				case "send":
					// send=HUD.SizeResolution:5 gives object "HUD", method "SizeResolution" and
					// the int 5; an argument that is not an int stays a string, and no ':' sends
					// null.
					string[] target = value.Split('.', 2), message = target[1].Split(':', 2);
					object argument = message.Length == 1 ? null : int.TryParse(message[1], out int n) ? n : message[1];
					GameObject.Find(target[0]).SendMessage(message[0], argument);
					break;
				default:
					// *N sets the frame count; with several, the last one wins, and *0 runs no
					// frame but still returns a status.
					if (word.StartsWith("*")) frames = int.Parse(word.Substring(1));
					else Console.Error.WriteLine("unknown input: " + word);
					break;
			}
		}
		for (int i = 0; i < frames; i++)
		{
			// Reapplied before each frame so they hold on every frame of the line.
			foreach (WheelCollider wheel in Wheels())
			{
				wheel.rpm = wheelRpm;
				wheel.isGrounded = grounded;
			}
			EngineHost.Frame();
		}
		// Jump is held only for this line's frames.
		Input.buttons.Remove("Jump");
		return Status();
	}

	/// <summary>A button of the on-screen panel; it can be pressed only while the panel shows.</summary>
	static void Press(string handler)
	{
		if (Scene.panel.activeInHierarchy) Scene.bike.SendMessage(handler);
	}

	/// <summary>The wheel colliders that MotorControl.Start built: front, then rear.</summary>
	public static WheelCollider[] Wheels()
	{
		// Where(w => w) uses Object's bool conversion, dropping children without a WheelCollider
		// and destroyed ones.
		return Enumerable.Range(0, Scene.bike.transform.childCount).Select(i => Scene.bike.transform.GetChild(i).GetComponent<WheelCollider>()).Where(w => w).ToArray();
	}

	/// <summary>
	/// For example, 350 gives "-10.0" and 90 gives "90.0".
	/// </summary>
	static string Angle(float degrees) { return Mathf.DeltaAngle(0, degrees).ToString("F1", Invariant); }

	public static string Status()
	{
		MotorControl m = Scene.motor;
		WheelCollider[] w = Wheels();
		// Fewer than two wheels print "none"; torque comes from the rear w[1], steering from the
		// front w[0].
		string wheels = w.Length < 2 ? "none" : string.Format(Invariant, "torque={0:F1} brakes={1}/{2} steer={3:F1}", w[1].motorTorque, w[0].brakeTorque, w[1].brakeTorque, w[0].steerAngle);
		PlayerHealth h = Scene.hud.GetComponent<PlayerHealth>();
		// 2 * atan2(x, w) recovers a turn about x: at 90° x = w ≈ 0.707, atan2 gives 45°, doubled
		// to 90.0.
		Quaternion tyre = Scene.tyres[0].localRotation;
		// A trailing space on "splash " is trimmed below; with neither active, "none" is printed.
		string blood = (h.bloodSplash.activeSelf ? "splash " : "") + (h.bloodScreen.activeSelf ? "screen" : "");
		return string.Format(Invariant,
			"t={0:F2} pos={1} speed={2:F1} gear={3} motorRPM={4:F0} {5} handlebar={6} lean={7} light={8:F2} boost={9} nitro={10:F2} " +
			"particles={11:F1} pitch={12:F2} cam={13} view={14} health={15} bar={16} score={17} readout=\"{18}\" hud={19:F2}x{20:F2} " +
			"pointer={21} tyre={22} car={23} transports={24} turret={25} blood={26}",
			Time.time, Scene.bike.transform.position, m.speed, m.currentGear, m.motorRPM, wheels, Angle(m.bikeSteer.localEulerAngles.y),
			Angle(Scene.bike.transform.eulerAngles.z), m.brakeLights[0].intensity, m.shiftController, m.nitro.volume,
			m.shiftParticle.emissionRate, Scene.bike.audio?.pitch, Scene.camera.position, Scene.camera.eulerAngles, h.health,
			h.healthBar.GetComponent<UnityEngine.UI.RawImage>().texture?.name, h.score.text, Scene.hud.GetComponent<test>().val.text,
			Scene.hud.transform.localScale.x, Scene.hud.transform.localScale.y, Scene.pointer.position,
			Angle((float)(2 * Math.Atan2(tyre.x, tyre.w) * 180 / Math.PI)), Scene.trafficCar.position,
			string.Join(";", Scene.transports.SelectMany(t => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).position.ToString()))),
			Angle(Scene.turret.eulerAngles.y), blood == "" ? "none" : blood.Trim());
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		Play play = new Play(args);
		string line;
		// ReadLine returns null at end of input, which ends the loop.
		while ((line = Console.ReadLine()) != null)
			Console.WriteLine(play.Line(line));
	}
}
