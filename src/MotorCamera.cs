/*
 * Drives a camera each frame from the target's MotorControl state. Pressing C steps Switch through
 * a follow mode and then each entry of cameraSwitchView. In follow mode the camera eases its yaw
 * toward the target's heading and holds its pitch at Angle. It sits back along its view from a
 * point haight above the target, pulled closer by a raycast when geometry blocks it. Pressing R
 * reloads the loaded level.
 */
using UnityEngine;

public class MotorCamera: MonoBehaviour{

	/**
	 * Camera for the motorcycle, switching with the C key between
	 * a follow camera behind the target and the fixed switch views.
	 **/
		
	public Transform target;
	public Transform player;
	public Transform[] cameraSwitchView;

	public  float smooth = 0.3f;
	public  float distance = 5.0f;
	public float haight = 5.0f;
	public float Angle = 20.0f;
	public LayerMask lineOfSightMask = 0;
	
	private float yVelocity;
	private float xVelocity;
	private int Switch;
	private float backAngle;
	
	public GUISkin GUISkin;


	void Update(){
		
		MotorControl motor = target.GetComponent<MotorControl>();
		
		// Camera change 
		if( Input.GetKeyDown(KeyCode.C) ){
			Switch += 1;
			// Switch runs from 0 to Length: with two views, C gives 0, 1, 2, then 0, where 0 is
			// follow mode and n shows cameraSwitchView[n-1].
			if(Switch > cameraSwitchView.Length)
			{		
				Switch = 0;
			}
		}
		
		if (Switch == 0){
			// Camera angle that target back  
			if (motor.currentGear == 0 && motor.speed > 2){
				// In gear zero above speed 2, the yaw target turns 180 degrees from the target's
				// heading.
				backAngle = 180;
			}
			else{
				backAngle = 0;
			}
			
			// Camera follow
			float yAngle = Mathf.SmoothDampAngle(transform.eulerAngles.y, target.eulerAngles.y + backAngle, ref yVelocity, smooth );
			float xAngle = Mathf.SmoothDampAngle(transform.eulerAngles.x, target.eulerAngles.x + Angle , ref xVelocity, smooth );
			
			transform.eulerAngles = new Vector3(Angle , yAngle, 0);
			
			// Chack space
			Vector3 direction = transform.rotation * -Vector3.forward;
			float CameraAdjust = AdjustLineOfSight(target.position + new Vector3 ( 0, haight, 0), direction);		
			transform.position = target.position + new Vector3( 0 , haight, 0) + direction * CameraAdjust;		
		} else {
			transform.position = cameraSwitchView[Switch-1].position;
			transform.rotation = Quaternion.Lerp( transform.rotation , cameraSwitchView[Switch-1].rotation , Time.deltaTime * 10);
		}
	}
	
	
	// Adjust Camera view
	private float AdjustLineOfSight(Vector3 target, Vector3 direction){
	
		RaycastHit hit;
		if (Physics.Raycast(target, direction, out hit, distance, lineOfSightMask.value)){
			return hit.distance;
		}
		else{
			return distance;
		}
	}

	public void OnGUI(){
		if(Input.GetKeyDown(KeyCode.R))
			Application.LoadLevel(Application.loadedLevel);
	}
			
		
}
