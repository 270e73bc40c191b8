using UnityEngine;

public class test : MonoBehaviour {

	public UnityEngine.UI.Text val;//Used for testing if the values in the script are set properly or not

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Swap this call to show the shift, steer or brake readout instead.
		AccelTest ();
	}
	void AccelTest(){
		var motor = GameObject.Find("Motorcycle").GetComponent<MotorControl>();
		val.text = "Accel: " + motor.accelController.ToString();
	}
	void ShiftTest(){
		var motor = GameObject.Find("Motorcycle").GetComponent<MotorControl>();
		val.text = "shift: " + motor.shiftController.ToString();
	}

	void SteerTest(){
		var motor = GameObject.Find("Motorcycle").GetComponent<MotorControl>();
		val.text = "steer: " + motor.steerVal.ToString("00.000") + " shift: "+ motor.shiftController.ToString();
	}
	
	/// <summary>
	/// Writes only on Android. Tilt z is scaled by 1.1 and clamped to -1..1, so -0.4 raw gives
	/// -0.44 and shows true.
	/// </summary>
	void BrakeTest(){ //this code is used to test if player is tilting the screen backwards some amount and shows the result
		if (Application.platform == RuntimePlatform.Android) {
			float tilt = Mathf.Clamp (Input.acceleration.z * 1.1f, -1, 1);
			
			if (tilt <= -0.4f) { //if the phone is tilted a value of 0.4 backwards then show true
				val.text = tilt + "   ---  true";
			} else {
				val.text = tilt + "   ---  false";
			}
		}
	}

}
