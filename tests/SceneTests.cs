/*
 * Plays the maps from a fresh Play and checks the camera, path trigger, transports, traffic car,
 * health HUD, pointer, turret and readout through the static Scene fields. The helpers measure the
 * camera against a pivot 5 units above the bike and along the bike's forward axis, and read the
 * health bar by its texture's name. Several checks compare Vector3 strings, which print with two
 * decimals, so small float drift does not fail them.
 */
using UnityEngine;
using Xunit;

/// <summary>The camera, path, transport, traffic, HUD, pointer, turret and readout jobs, played from the start.</summary>
public class SceneTests
{
	static Vector3 Pivot { get { return Scene.bike.transform.position + new Vector3(0, 5, 0); } }
	/// <summary>
	/// Signed distance along the bike's forward axis: positive in front of the bike, negative
	/// behind it.
	/// </summary>
	static float Ahead(Transform t) { return Vector3.Dot(t.position - Scene.bike.transform.position, Scene.bike.transform.forward); }
	static PlayerHealth Health { get { return Scene.hud.GetComponent<PlayerHealth>(); } }
	static string Bar { get { return Health.healthBar.GetComponent<UnityEngine.UI.RawImage>().texture.name; } }
	static Transform Car(int transport, int child) { return Scene.transports[transport].GetChild(child); }

	[Fact]
	public void Camera_follows_turns_for_reverse_and_cycles_views()
	{
		Play play = new Play("CurrentMap=3", "Mode=Btn");
		play.Line("*100");
		Assert.Equal(5, Vector3.Distance(Scene.camera.position, Pivot), 3);
		// The follow view sits 5 units from the pivot and more than 4 units behind the bike.
		Assert.True(Ahead(Scene.camera) < -4);
		play.Line("Vertical=-1 *2");
		play.Line("velocity=-1 *200");
		Assert.Equal(0, Scene.motor.currentGear);
		Assert.True(Ahead(Scene.camera) > 4);
		// C cycles through fixed views 0 and 1, then returns to the follow view.
		play.Line("Vertical=0 velocity=0 C");
		Assert.Equal(Scene.views[0].position, Scene.camera.position);
		play.Line("C");
		Assert.Equal(Scene.views[1].position, Scene.camera.position);
		play.Line("C");
		Assert.Equal(5, Vector3.Distance(Scene.camera.position, Pivot), 3);
	}

	[Fact]
	public void Wall_pulls_the_camera_in_and_R_reloads()
	{
		Play play = new Play("CurrentMap=1", "Mode=Btn");
		play.Line("send=HUD.Damage:30 *10");
		// Against the wall the camera is pulled in to 2.75 / cos 20°, about 2.93, instead of 5.
		Assert.Equal((float)(2.75 / System.Math.Cos(20 * System.Math.PI / 180)), Vector3.Distance(Scene.camera.position, Pivot), 3);
		GameObject oldHud = Scene.hud;
		// R asks Application.LoadLevel for a reload, which EngineHost runs once the frame ends.
		// levelLoadTime is stamped after the frame counter has moved on, so one frame later
		// timeSinceLevelLoad reads 0.02.
		play.Line("R");
		play.Line("");
		Assert.NotSame(oldHud, Scene.hud);
		Assert.Equal(100, Health.health);
		Assert.Equal(0.02f, Time.timeSinceLevelLoad, 4);
	}

	[Fact]
	public void Path_hides_deactivates_activates_and_ignores_a_second_entry()
	{
		Play play = new Play("CurrentMap=1");
		play.Line("");
		Vector3 start = Car(1, 0).position;
		play.Line("enter=Path *15");
		Assert.False(Scene.barrier.activeSelf);
		Assert.False(Scene.transports[0].gameObject.activeSelf);
		Assert.Equal(start, Car(1, 0).position);
		play.Line("*2");
		Assert.NotEqual(start, Car(1, 0).position);
		play.Line("*8");
		// The second entry comes while the barrier is still off. The barrier comes back on the
		// first entry's timing, which a restart by the second entry would have pushed later.
		play.Line("enter=Path *55");
		Assert.False(Scene.barrier.activeSelf);
		play.Line("*2");
		Assert.True(Scene.barrier.activeSelf);
	}

	[Fact]
	public void Transports_restart_stop_and_pause()
	{
		Play play = new Play("CurrentMap=1");
		play.Line("");
		Vector3 start = Car(0, 1).position;
		play.Line("send=Transport1.Enable *20");
		Assert.Equal((start + new Vector3(2, 0, 0)).ToString(), Car(0, 1).position.ToString());
		play.Line("send=Transport1.Disable *10");
		// Disable puts the car back at local (0, 0, 6) facing 180 degrees, not where it stopped.
		Assert.Equal(new Vector3(0, 0, 6).ToString(), Car(0, 1).localPosition.ToString());
		Assert.Equal(180, Car(0, 1).localEulerAngles.y, 3);
		play.Line("send=Transport1.Enable *10");
		Vector3 moved = Car(0, 1).position;
		play.Line("send=Transport1.PauseAll *10");
		Assert.Equal(moved, Car(0, 1).position);
		Assert.NotEqual(start, moved);
	}

	[Fact]
	public void Traffic_car_spins_its_tyres_and_pauses_and_resumes()
	{
		Play play = new Play("CurrentMap=1");
		play.Line("*3");
		// Each tyre's local forward lies along the vertical axis, whichever way up, since the
		// absolute value of the dot product is taken.
		Assert.Equal(1, Mathf.Abs(Vector3.Dot(Scene.tyres[0].localRotation * Vector3.forward, new Vector3(0, -1, 0))), 4);
		Assert.Equal(new Vector3(5, 0, 30.6f).ToString(), Scene.trafficCar.position.ToString());
		play.Line("send=TrafficCar.PauseCar *5");
		Assert.Equal(new Vector3(5, 0, 30.6f).ToString(), Scene.trafficCar.position.ToString());
		play.Line("send=TrafficCar.ResumeCar *5");
		Assert.Equal(new Vector3(5, 0, 31.6f).ToString(), Scene.trafficCar.position.ToString());
	}

	[Fact]
	public void Health_takes_damage_shows_blood_dies_and_refills()
	{
		Play play = new Play("CurrentMap=1", "Score=42");
		play.Line("send=HUD.SlapOrBullet:Slap");
		play.Line("send=HUD.Damage:30");
		Assert.Equal(70, Health.health);
		// The bar texture is HealthBar followed by health / 10 with the fraction dropped: 70 gives
		// 7, 45.5 gives 4 and 5 gives 0.
		Assert.Equal("HealthBar7", Bar);
		Assert.Equal("42", Health.score.text);
		Assert.Equal(Health.SlapHitSound, Scene.hud.audio.clip);
		Assert.True(Scene.hud.audio.isPlaying);
		Assert.True(Health.bloodSplash.activeSelf);
		play.Line("*75");
		Assert.False(Health.bloodSplash.activeSelf);
		Assert.True(Health.bloodScreen.activeSelf);
		play.Line("*25");
		Assert.False(Health.bloodScreen.activeSelf);
		string log = BikeTests.Log(() => play.Line("send=HUD.Damage:70"));
		Assert.Equal("HealthBar0", Bar);
		// At zero health the HUD sends ActionToPerformAfterWaveOver, which nothing in this scene
		// receives, so the log reports it.
		Assert.Contains("SendMessage ActionToPerformAfterWaveOver has no receiver!", log);
		play.Line("send=HUD.Medicine");
		Assert.Equal(100, Health.health);
		play.Line("send=HUD.Damage:50 send=HUD.HealthRefill");
		Assert.Equal(100, Health.health);
	}

	[Fact]
	public void Health_under_ten_or_fractional_picks_its_bar_and_the_score_keeps_updating()
	{
		Play play = new Play("CurrentMap=1", "Score=7");
		Assert.DoesNotContain("Exception", BikeTests.Log(() => play.Line("send=HUD.Damage:95 *2")));
		Assert.Equal("HealthBar0", Bar);
		Health.health = 45.5f;
		Assert.DoesNotContain("Exception", BikeTests.Log(() => play.Line("")));
		Assert.Equal("HealthBar4", Bar);
		Assert.Equal("7", Health.score.text);
	}

	[Theory]
	[InlineData("Sound=0", true)]
	[InlineData("Sound=1", false)]
	public void Prone_rider_takes_no_damage_but_hears_the_hit_when_sound_is_on(string sound, bool heard)
	{
		Play play = new Play("CurrentMap=1", sound);
		play.Line("prone=true send=HUD.Damage:30");
		Assert.Equal(100, Health.health);
		Assert.False(Health.bloodSplash.activeSelf);
		// The prone rider hears the hit with Sound=0 but not with Sound=1.
		Assert.Equal(heard, Scene.hud.audio.isPlaying);
	}

	[Fact]
	public void Hud_scales_to_the_screen()
	{
		Play play = new Play("CurrentMap=1");
		play.Line("");
		Assert.Equal(1.25f, Scene.hud.transform.localScale.x);
		play.Line("screen=2048x1536");
		Assert.Equal(new Vector3(2, 2, 1), Scene.hud.transform.localScale);
	}

	[Fact]
	public void Pointer_follows_the_bike_on_x_and_z()
	{
		new Play("CurrentMap=2").Line("*2");
		Assert.Equal(new Vector3(102, 50, 49), Scene.pointer.position);
	}

	[Theory]
	[InlineData("CurrentMap=1", true)]
	[InlineData("CurrentMap=4", false)]
	public void Turret_turns_to_its_target_in_range(string map, bool inRange)
	{
		Play play = new Play(map);
		string log = BikeTests.Log(() => play.Line("*50"));
		// The expected aim runs from the turret to the rider's start place, raised 1.4 and moved
		// -0.2 on z; when in range, the turret's yaw must be within 10 degrees of it.
		Vector3 toRider = Scene.motor.PlayerPosition[inRange ? 0 : 3] + new Vector3(0, 1.4f, -0.2f) - Scene.turret.position;
		float heading = Mathf.DeltaAngle(0, Quaternion.LookRotation(toRider).eulerAngles.y);
		Assert.Equal(inRange, Mathf.Abs(Mathf.DeltaAngle(Scene.turret.eulerAngles.y, heading)) < 10);
		Assert.Equal(inRange, Scene.turret.eulerAngles.y != 0);
		// Debug.DrawRay writes one DrawRay line per call, so splitting the log on that word counts
		// the rays cast.
		Assert.Equal(inRange ? 51 : 1, log.Split("DrawRay").Length - 1);
	}

	[Fact]
	public void Readout_shows_the_throttle()
	{
		Play play = new Play("android", "CurrentMap=1", "Mode=Btn");
		play.Line("");
		play.Line("Race");
		Assert.Equal("Accel: 1", Scene.hud.GetComponent<test>().val.text);
	}
}
