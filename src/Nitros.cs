/*
 * When a collider tagged car enters, turns off this object's sphere collider for one second and
 * calls SetShiftController on the MotorControl of that collider's parent.
 */
using UnityEngine;
using System.Collections;

public class Nitros : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter(Collider other){
		if (other.gameObject.tag.Equals("car")) {
			StartCoroutine(DisableTrigger());
			other.transform.parent.GetComponent<MotorControl>().SetShiftController();
		}
	}

	IEnumerator DisableTrigger(){
		gameObject.GetComponent<SphereCollider> ().enabled = false;
		yield return new WaitForSeconds (1f);
		Debug.Log ("mango");
		gameObject.GetComponent<SphereCollider> ().enabled = true;
	}
}
