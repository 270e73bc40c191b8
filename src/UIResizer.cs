using UnityEngine;

[AddComponentMenu("UI/UI Resizer")]
public class UIResizer : MonoBehaviour {
	
	//The transform that needs to resize
	[SerializeField]
	private Transform UIObject;

	[SerializeField]
	private Vector2 targetResolution = new Vector2(1024f, 768f);

	
	/// <summary>
	/// Falls back to this object's own transform when no UIObject is set.
	/// </summary>
	void Start(){
		//if the object reference was null, get the component transform
		if(!UIObject){
			UIObject = transform; 	
		}
	
		//Force a resizing at start
		SizeResolution(new Vector2(Screen.width, Screen.height));
	}
	
	/// <summary>
	/// Sizes the resolution when the screen resizing is notified to this script
	/// </summary>
	public void SizeResolution(Vector2 newResolution){
		Vector3 newScale = UIObject.localScale;
		// Scale is screen size over target size: 2048x1536 against 1024x768 gives 2 on both axes.
		// Z is left as it is.
		newScale.x = newResolution.x / targetResolution.x;
		newScale.y = newResolution.y / targetResolution.y;
		
		UIObject.localScale = newScale;
	}
}
