using UnityEngine;
using System.Collections;

public class PathActivator : MonoBehaviour {

	public GameObject[] activate;
	public GameObject[] deactivate;
	public GameObject[] disableForSometime;
	public float disableTime = 1.6f;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnTriggerEnter(Collider other){
		if (other.collider.tag.Equals ("car")) {
			StartCoroutine(Task());
			StartCoroutine(DisableTrigger()); //Used so that if someone moves the bike out of trigger and then comes back again then it doesnt move again until next time 
		}
	}
	IEnumerator DisableTrigger(){
		gameObject.GetComponent<MeshCollider> ().enabled = false;
		yield return new WaitForSeconds (1f);
		gameObject.GetComponent<MeshCollider> ().enabled = true;
	}
	/// <summary>
	/// Objects in deactivate and disableForSometime switch off at once. Objects in activate appear
	/// only after 0.3 seconds. Each empty array is skipped.
	/// </summary>
	IEnumerator Task(){
		if (disableForSometime.Length != 0) {
			StartCoroutine(DisableForSometimeAndThenEnable());
		}
		if(deactivate.Length!=0){
			Deactivate ();
		}
		yield return new WaitForSeconds (0.3f); //Sometimes when the new object came they collided with player and was pushed and then played animation was concurent with death animation so bad, anyway to avoid that delay 
		if (activate.Length != 0) {
			Activate ();
		} 
		

	}
	IEnumerator DisableForSometimeAndThenEnable(){
		foreach (GameObject obj in disableForSometime) {
			obj.SetActive(false); //Used for making sure that while the object is moving the player doesnt die
		}
		yield return new WaitForSeconds(disableTime);
		foreach (GameObject obj in disableForSometime) {
			obj.SetActive(true);
		}
	}
	/// <summary>
	/// Every object in activate needs a TransportController. It is set active before its children
	/// are told to start moving.
	/// </summary>
	public void Activate(){
		foreach(GameObject a in activate){
			a.SetActive(true);
			a.GetComponent<TransportController>().Enable();
		}
	}
	/// <summary>
	/// Children are reset and paused through Disable before the object is hidden.
	/// </summary>
	public void Deactivate(){
		foreach(GameObject a in deactivate){
			a.GetComponent<TransportController>().Disable();
			a.SetActive(false);
		}
	}
	IEnumerator Wait(float time){
		yield return new WaitForSeconds (time);
	}
}
