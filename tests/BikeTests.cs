using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The motorcycle's jobs, played through the example's scene and input words.</summary>
public class BikeTests
{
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
