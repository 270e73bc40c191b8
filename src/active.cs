using UnityEngine;
using System.Collections;

public class active : MonoBehaviour {
	public GameObject target; 
	public int Range;
	public bool isRayhit;  
	public GameObject ball;
	RaycastHit hit;
	RaycastHit targetHit; 
	/// <summary>
	/// The default mask 1 &lt;&lt; 8 lets the ray hit only layer 8.
	/// </summary>
	public int layerMask = 1 << 8;
	public float speed=50;
	// Use this for initialization
	void Start () { 
		MoveRay();		  
	}
	
	// Update is called once per frame
	void Update () {

		float distance = Vector3.Distance(target.transform.position, gameObject.transform.position);
		// Turning and the ray check happen only within Range. The turn covers 3 × deltaTime of the
		// remaining rotation each frame.
		if(distance < Range){
			gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, Quaternion.LookRotation(target.transform.position - gameObject.transform.position), 3 * Time.deltaTime); 

			MoveRay();
		}
	}
	
	//This function casts a ray from this object towards the target and starts a short wait if the player is hit

	void MoveRay ( ){
			Vector3 direction = target.transform.position - transform.position;
			// Does the ray intersect any objects in the masked layer
			if (Physics.Raycast (transform.position, direction, out targetHit, 1000f,layerMask)) {
				Debug.DrawRay(transform.position, direction);
				if(targetHit.collider.gameObject.tag=="Player"){
					StartCoroutine(WaitForRayCast());
				}
			}

	}
	IEnumerator WaitForRayCast(){


		yield return new WaitForSeconds(2);
	}
}
