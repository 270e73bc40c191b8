using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour {
	
	public GameObject healthBar;			//The healthBar that is displayed on the screen
	public Texture[] healthBarList;		//The textures for the healthBar according to its level

	public GameObject bloodSplash;		//the blood splash object that creates the bloos splash effect
	public bool showBloodSplash;			//Wether to show the blood splash or not

	public GameObject bloodScreen;		//The Bloodscreen object that creates the effect when player is hit
	public bool showBloodScreen;			//Show the bloodscreen or not
	public AudioClip SlapHitSound;
	public AudioClip BulletHitSound;
	[HideInInspector]
	public bool NotHitWhenProne;

	public Text score;
	[HideInInspector]
	public float health=100;				//The current health of the player
	[HideInInspector]
	public string isSlapOrBullet = string.Empty;
	// Use this for initialization
	void Start () {

		// Index 10 is the full bar, so healthBarList needs at least 11 textures, indexed 0 to 10.
		healthBar.gameObject.GetComponent<RawImage>().texture = healthBarList[10];

	}
	
	// Update is called once per frame
	void Update () {

		// At zero or below, texture 0 is shown directly instead of being derived from the health
		// text.
		if(health>0){
			ChangeHealthbarImage();
		}
		else if(health<=0){
			healthBar.gameObject.GetComponent<RawImage>().texture=healthBarList[0];
		}

		ShowScore();
	}

	
	void ShowScore(){
		score.text = PlayerPrefs.GetInt("Score").ToString();
	}


	/// <summary>
	/// Drops the last character of health's text: 100 gives "10", 45 gives "4" and 5 gives "0", so each
	/// texture covers ten health points.
	/// </summary>
	void ChangeHealthbarImage(){

		string index = ((int)health).ToString();
		index = "0" + index.Remove(index.Length-1);
		healthBar.gameObject.GetComponent<RawImage>().texture=healthBarList[int.Parse(index)];
	}
	public void SlapOrBullet(string val){
		isSlapOrBullet = val;
	}


	/// <summary>
	/// A prone player loses no health and gets no splash, but the hit sound and the death check
	/// still run.
	/// </summary>
	public void Damage(int damageAmount){
		if(NotHitWhenProne == false){ //This NotHitWhenProne is set true when player is ducking
			health -= damageAmount;
			StartCoroutine("BloodSplash");
		}
		if (PlayerPrefs.GetInt ("Sound") == 0) { //If sound is on then play this sound
			DamageSound ();
		}
		if (health <= 0f) { //This will be executed when player health is 0
			PlayerDie();
		}
	}
	/// <summary>
	/// Any value other than "Slap" or "Bullet" replays whatever clip the AudioSource already holds.
	/// </summary>
	void DamageSound(){
		if (isSlapOrBullet == "Slap") {
			audio.clip = SlapHitSound;
		} else if (isSlapOrBullet == "Bullet") {
			audio.clip = BulletHitSound;
		}
		audio.Play ();
	}
	void Medicine(){
		health=100;
	}
	void HealthRefill(){
		health=100;
	}
	/// <summary>
	/// When both effects are on, the blood screen shows only after the 1.5 second splash has ended.
	/// </summary>
	IEnumerator BloodSplash(){
		if(showBloodSplash==true){
			bloodSplash.SetActive(true);
			yield return new WaitForSeconds(1.5f);
			bloodSplash.SetActive(false);
		}
		
		if(showBloodScreen==true){
			bloodScreen.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			bloodScreen.SetActive(false);
		}
	}


	/// <summary>
	/// A "WaveManager" object must exist in the scene. The Die receiver on this object is optional.
	/// </summary>
	void PlayerDie() {
		SendMessage ("Die", SendMessageOptions.DontRequireReceiver);

		GameObject.Find ("WaveManager").SendMessage ("ActionToPerformAfterWaveOver", false);
	}
}
