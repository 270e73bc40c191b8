/*
 * Plays the motorcycle scene through Play's input lines and checks what the wheel colliders,
 * lights, gears, nitro, sounds and gizmos hold afterwards. Each test builds a new Play, then reads
 * results back through Scene and Play.Wheels, which lists the front wheel first. Parallel runs are
 * turned off for the whole assembly because EngineHost, Input, PlayerPrefs and Console.Error are
 * static and shared by every test, and Log swaps Console.Error.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The motorcycle's jobs, played through the example's scene and input words.</summary>
public class BikeTests
{
	/// <summary>
	/// Captures everything written to Console.Error while action runs, which is where Debug and
	/// Gizmos write. The finally restores the previous writer even if action throws, so later tests
	/// do not keep writing into this buffer.
	/// </summary>
	internal static string Log(Action action)
	{
		TextWriter old = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		try { action(); }
		finally { Console.SetError(old); }
		return log.ToString();
	}

	static WheelCollider Front { get { return Play.Wheels()[0]; } }
	static WheelCollider Rear { get { return Play.Wheels()[1]; } }

	[Fact]
	public void Throttle_drives_the_rear_wheel()
	{
		new Play("CurrentMap=1", "Mode=Btn").Line("Vertical=1 *50");
		Assert.True(Rear.motorTorque > 0);
		Assert.Equal(0, Front.motorTorque);
	}
}

public class BikeJobTests
{
	static WheelCollider Front { get { return Play.Wheels()[0]; } }
	static WheelCollider Rear { get { return Play.Wheels()[1]; } }
	static MotorControl Motor { get { return Scene.motor; } }

	[Theory]
	[InlineData("CurrentMap=1", "Mode=Btn", 0, true)]
	[InlineData("CurrentMap=3", "Mode=VR", 2, false)]
	public void Bike_starts_at_its_map_place(string map, string mode, int index, bool buttons)
	{
		// The cases pair map 1 with start index 0 and map 3 with index 2, so the index is the map
		// number minus one.
		new Play(map, mode).Line("");
		Assert.Equal(Motor.PlayerPosition[index], Scene.bike.transform.position);
		Assert.Equal(Motor.PlayerRotation[index].y, Scene.bike.transform.eulerAngles.y, 3);
		Assert.Equal(buttons, Scene.panel.activeSelf);
	}

	[Fact]
	public void Keyboard_rides_brakes_steers_and_leans()
	{
		Play play = new Play("CurrentMap=1", "Mode=Btn");
		play.Line("Vertical=1 velocity=10 *30");
		Assert.True(Rear.motorTorque > 0);
		Assert.True(Motor.brakeLights[0].intensity < 0.5f);
		play.Line("Vertical=-1 *30");
		Assert.Equal(2000, Front.brakeTorque);
		Assert.Equal(2000, Rear.brakeTorque);
		Assert.True(Motor.brakeLights[0].intensity > 7);
		play.Line("Vertical=0 Horizontal=1 *30");
		Assert.True(Front.steerAngle > 0);
		// DeltaAngle maps the handlebar's local yaw into -180..180, so a left steer stored as 350
		// compares as -10 against steerAngle.
		Assert.Equal(Front.steerAngle, Mathf.DeltaAngle(0, Motor.bikeSteer.localEulerAngles.y), 1);
		Assert.True(Mathf.DeltaAngle(0, Scene.bike.transform.eulerAngles.z) < -1);
		play.Line("Horizontal=0 Jump");
		Assert.Equal(2000, Rear.brakeTorque);
		Assert.Equal(200, Front.brakeTorque);
	}

	[Theory]
	[InlineData("Mode=VR", 1f)]
	[InlineData("Mode=None", 200f)]
	public void Vr_mode_is_full_throttle_and_no_mode_coasts(string mode, float brake)
	{
		new Play("CurrentMap=1", mode).Line("*30");
		// VR mode leaves a rear brake of 1, the same value seen while driving in reverse; with no
		// mode the rear brake is 200.
		Assert.Equal(brake, Rear.brakeTorque);
	}

	[Fact]
	public void Android_buttons_drive_the_step()
	{
		Play play = new Play("android", "CurrentMap=1", "Mode=Btn");
		play.Line("");
		play.Line("Race Right *20");
		Assert.True(Rear.motorTorque > 0);
		Assert.True(Front.steerAngle > 0);
		play.Line("Release Left velocity=10 *20");
		Assert.True(Front.steerAngle < 0);
		play.Line("Brake");
		Assert.Equal(2000, Front.brakeTorque);
		play.Line("Release");
		Assert.Equal(200, Front.brakeTorque);
	}

	[Fact]
	public void Android_tilt_steers_and_brakes()
	{
		Play play = new Play("android", "CurrentMap=1", "Mode=VR");
		play.Line("tilt=0.5,0,0 velocity=10 *20");
		// The expected steer is the tilt's normalized x times 1.1, then clamped. For example,
		// (0.5, 0, 0) normalizes to x 1, times 1.1 gives 1.1, which is clamped to 1, so half a
		// tilt already gives full steer.
		Assert.Equal(Mathf.Clamp(new Vector3(0.5f, 0, 0).normalized.x * 1.1f, -1, 1), Motor.steerVal);
		Assert.True(Rear.motorTorque > 0);
		// A tilt of -0.37 on z brakes the rear with 2000, while -0.36 leaves only 1, so the
		// braking threshold lies between the two.
		play.Line("tilt=0,0,-0.37");
		Assert.Equal(2000, Rear.brakeTorque);
		play.Line("tilt=0,0,-0.36");
		Assert.Equal(1, Rear.brakeTorque);
	}

	[Fact]
	public void Gears_follow_rpm_and_brake_flips_to_reverse_drive()
	{
		Play play = new Play("CurrentMap=1", "Mode=Btn");
		play.Line("Vertical=1 rpm=300 *60");
		Assert.Equal(2, Motor.currentGear);
		Assert.True(Motor.switchGear.isPlaying);
		play.Line("rpm=100 *60");
		Assert.Equal(1, Motor.currentGear);
		play.Line("Vertical=-1 rpm=0 *20");
		Assert.Equal(0, Motor.currentGear);
		Assert.True(Rear.motorTorque < 0);
		Assert.Equal(1, Rear.brakeTorque);
		play.Line("Vertical=1");
		Assert.Equal(1, Motor.currentGear);
	}

	[Fact]
	public void Manual_shifts_wait_after_each_shift()
	{
		Play play = new Play("CurrentMap=1");
		Motor.automatic = false;
		play.Line("PageUp");
		play.Line("PageUp *49");
		Assert.Equal(2, Motor.currentGear);
		play.Line("PageUp");
		Assert.Equal(3, Motor.currentGear);
		play.Line("*49");
		play.Line("PageDown");
		// Two PageDown presses in a row from gear 3 leave gear 2, so the second press fell inside
		// the wait after the first shift.
		play.Line("PageDown");
		Assert.Equal(2, Motor.currentGear);
		play.Line("*4");
		play.Line("PageDown");
		Assert.Equal(1, Motor.currentGear);
		play.Line("*9");
		play.Line("PageDown");
		play.Line("*9");
		play.Line("PageDown");
		Assert.Equal(0, Motor.currentGear);
	}

	[Fact]
	public void Nitro_boosts_then_drains_and_rearms_when_refilled()
	{
		Play play = new Play("CurrentMap=1", "Mode=Btn");
		// EngineHost.TriggerEnter ignores a disabled trigger, so the pickup's collider being off
		// once the boost starts means further entries go unheard until it is enabled again.
		play.Line("Vertical=1 velocity=10 enter=Nitro *10");
		Assert.True(Motor.shiftController);
		Assert.Equal(Motor.shiftTorque, Motor.curTorque);
		Assert.True(Motor.shiftParticle.emissionRate > 40);
		Assert.True(Motor.nitro.isPlaying);
		Assert.False(GameObject.Find("Nitro").collider.enabled);
		play.Line("*170");
		Assert.False(Motor.shiftController);
		Assert.Equal(Motor.torque, Motor.curTorque);
		Assert.True(GameObject.Find("Nitro").collider.enabled);
		play.Line("enter=Nitro *50");
		Assert.Equal(Motor.torque, Motor.curTorque);
		play.Line("*60");
		Assert.Equal(Motor.shiftTorque, Motor.curTorque);
	}

	[Fact]
	public void Wheels_are_built_spin_hang_in_the_air_and_skid()
	{
		Play play = new Play("CurrentMap=1", "Mode=Btn");
		play.Line("");
		// 72 degrees is one 0.02 s step at 600 rpm: 600 / 60 revolutions a second × 360 degrees ×
		// 0.02 s = 72.
		play.Line("rpm=600");
		Assert.Equal(0.2f, Rear.suspensionDistance);
		Assert.Equal(1000, Rear.suspensionSpring.spring);
		Assert.Equal(5000, Rear.forwardFriction.asymptoteValue);
		Assert.Equal(20, Rear.forwardFriction.asymptoteSlip);
		Assert.Equal(7500, Front.sidewaysFriction.asymptoteValue);
		Assert.Equal(72, Motor.wheelBack.localEulerAngles.x, 2);
		play.Line("*20");
		// Engine pitch follows 1 + (motorRPM - 500) / 2000, so 1500 rpm gives a pitch of 1.5.
		Assert.Equal(1 + (Motor.motorRPM - 500) / 2000, Scene.bike.audio.pitch, 4);
		play.Line("air");
		Assert.Equal(0.1f, Motor.axlelBack.localPosition.y, 4);
		Assert.Equal(0, Scene.bike.rigidbody.angularDrag);
		// This is one Rigidbody.AddForce step: a -2000 force on a 200 mass over 0.02 s adds -2000
		// / 200 × 0.02 = -0.2 to velocity.y.
		Assert.Equal(-2000f / 200 * 0.02f, Scene.bike.rigidbody.velocity.y, 4);
		play.Line("ground rpm=0 velocity=10");
		play.Line("Vertical=-1");
		GameObject skid = GameObject.Find("WheelParticle");
		Assert.True(skid.GetComponent<ParticleEmitter>().emit);
		Assert.True(skid.audio.isPlaying);
		Assert.Equal(Motor.brakeSound, skid.audio.clip);
	}

	[Fact]
	public void Gizmos_draw_in_edit_mode_only()
	{
		// Gizmos.Draw writes the shape, the centre through Gizmos.matrix, the size and then the
		// colour, so the check stops before the colour.
		string edit = BikeTests.Log(() => new Play("CurrentMap=1"));
		Assert.Contains("Gizmo cube at (0.00, 0.00, 0.00) size (0.50, 1.00, 2.50)", edit);
		Assert.Contains("Gizmo sphere at", edit);
		Assert.Equal("", BikeTests.Log(EngineHost.DrawGizmos));
	}

	[Fact]
	public void Bike_with_no_front_wheel_throws_and_no_engine_sound_still_rides()
	{
		Play play = new Play("CurrentMap=1", "Mode=Btn");
		Scene.motor.wheelFront = null;
		// Debug.LogException writes the type name, a colon and the message, so this matches any
		// exception type whose name ends in Exception.
		Assert.Contains("Exception: wheel not connected to script!", BikeTests.Log(() => play.Line("")));
		play = new Play("CurrentMap=1", "Mode=Btn");
		UnityEngine.Object.Destroy(Scene.bike.audio);
		Assert.Contains("No audio source", BikeTests.Log(() => play.Line("Vertical=1 *10")));
		Assert.True(Rear.motorTorque > 0);
	}
}
