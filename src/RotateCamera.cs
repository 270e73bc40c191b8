using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty, so adding this component changes nothing.
/// </summary>
public class RotateCamera : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
