using UnityEngine;

public class TransportController : MonoBehaviour {

	/// <summary>
	/// The four arrays are parallel and indexed by child order as captured in Start.
	/// </summary>
	GameObject [] children;
	Vector3 [] originalCopyOfChildTransformPOSITION;
	Vector3 [] originalCopyOfChildTransformROTATION;
	Vector3 [] originalCopyOfChildTransformSCALE;
	// Use this for initialization
	void Awake () {
		// Enable and Disable rely on this capture having already run.
		GetChildrenAndStorePosition ();
	}
	/// <summary>
	/// Maps 5 and 7 both give "Path_11". Any other map number gives an empty string.
	/// </summary>
	string StartingPath(){
		if (PlayerPrefs.GetInt ("CurrentMap") == 1) {
			return "Path_1";
		} else if (PlayerPrefs.GetInt ("CurrentMap") == 2) {
			return "Path_3";
		} else if (PlayerPrefs.GetInt ("CurrentMap") == 3) {
			return "Path_8";
		} else if (PlayerPrefs.GetInt ("CurrentMap") == 4) {
			return "Path_6";
		} else if (PlayerPrefs.GetInt ("CurrentMap") == 5) {
			return "Path_11";
		}else if (PlayerPrefs.GetInt ("CurrentMap") == 6) {
			return "Path_12";
		}else if (PlayerPrefs.GetInt ("CurrentMap") == 7) {
			return "Path_11";
		}
		return string.Empty;

		
	}
	//During the first time of start these functions will store the current position, rotation and local scale of the objects
	//This is very important for doing removing transports and then later adding them at their correct position
	void GetChildrenAndStorePosition(){
		//This function is used because when the wave of enemies are cleared and new wave have to start
		//These objects will disappear from their position and will be duplicates of them will be displayed
		//That is the object is come and they are at the same position 
		//TO some way remove that error this values are stored
		
		
		children = new GameObject[transform.childCount];
		originalCopyOfChildTransformPOSITION = new Vector3 [transform.childCount];
		originalCopyOfChildTransformROTATION = new Vector3 [transform.childCount];
		originalCopyOfChildTransformSCALE = new Vector3 [transform.childCount];
		// Children are read once here, so children added or reordered later are not tracked.
		for (int i = 0; i< children.Length; i++) {
			children[i] = transform.GetChild(i).gameObject;
			originalCopyOfChildTransformPOSITION [i] = transform.GetChild (i).transform.localPosition;
			originalCopyOfChildTransformROTATION [i] = transform.GetChild (i).transform.localEulerAngles;
			originalCopyOfChildTransformSCALE [i]= transform.GetChild(i).transform.localScale;
			
		}
	}
	/// <summary>
	/// Every child must carry a hoMove component.
	/// </summary>
	void PauseAll (){
		//This is called when the player is dead and is used to pause all the enemies from their moving script
		for(int i=0;i<children.Length;i++){
			children[i].GetComponent<hoMove>().Pause();
			
		}
	}
	public void Disable(){
		StopMoving ();
	}
	void StopMoving(){ 
		//What this code does is when the object is being disabled
		//firstly their stored local position, rotation and local scale are restored
		//then they are moved to first position so that when they come again they are in right position and not they jump problem occurs
		//when the object are moved to first position then again they are paused so that they dont move accidentally
		for (int i=0;i<children.Length;i++){
			children[i].transform.localPosition = originalCopyOfChildTransformPOSITION [i];
			children[i].transform.localEulerAngles = originalCopyOfChildTransformROTATION [i];
			children[i].transform.localScale = originalCopyOfChildTransformSCALE [i];
			// Reset comes after the transforms are restored, then Pause, so the child waits at its
			// first point until StartMoving.
			children[i].GetComponent<hoMove>().ResetToFirstPosition();
			children[i].GetComponent<hoMove>().Pause ();
			
		}
		
	}
	
	public void Enable(){
		StartMoving ();
	}
	void StartMoving (){
		for (int i=0;i<children.Length;i++){
			children[i].transform.localPosition = originalCopyOfChildTransformPOSITION [i];
			children[i].transform.localEulerAngles = originalCopyOfChildTransformROTATION [i];
			children[i].transform.localScale = originalCopyOfChildTransformSCALE [i];
			// Same restore as StopMoving, but Resume runs before StartMove so the child actually
			// moves.
			children[i].GetComponent<hoMove>().ResetToFirstPosition();
			children[i].GetComponent<hoMove>().Resume ();
			children[i].GetComponent<hoMove>().StartMove();
			
		}
	}

}
