using UnityEngine;

public class PointerFollow : MonoBehaviour {

	//The object to follow eg. Motorcycle
	public GameObject FollowObject; 
	[Tooltip("Add extra X value")]
	public float x=0;
	[Tooltip("Add extra Y value")]
		public float y=0;
	[Tooltip("Add extra Z value")]
		public float z=0;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Follow ();
	}
	void Follow(){
		Vector3 followPosition = FollowObject.transform.position; 
		// Height keeps this object's own value. Only x and z track the target, plus the offsets.
		gameObject.transform.position = new Vector3 (followPosition.x+x,transform.position.y,followPosition.z+z);
	}
}
