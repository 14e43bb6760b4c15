using UnityEngine;




public class FrogJumperLevelManager : DetectiveGameBaseClass {
	//Refrences to scripts
	public StarAndPoints starAndPoints ;
	
	/// Refrences to EduUtils Scripts
	public EduUtils.GameUtil.LifeHUD lifeHUD; 
	
	/// Refrences to Sounds
	public AudioClip bg;
	public AudioClip goodFX;
	public AudioClip badFX;
	public AudioClip clickFX;
	public AudioClip jumpFX;

	//Reference to the Sound Manager
	[HideInInspector]
	public EduUtils.Sound.SoundManager sManager;
	[HideInInspector]
	public EduUtils.Sound.SoundClip goodFXClip;
	[HideInInspector]
	public EduUtils.Sound.SoundClip badFXClip;
	[HideInInspector]
	public EduUtils.Sound.SoundClip clickFXClip;
	[HideInInspector]
	public EduUtils.Sound.SoundClip jumpFXClip;
	private EduUtils.Sound.SoundClip bgClip;
	// end

	public GameObject[] levels; //Array of levels

	public float levelDelay = 1f; //Delay onc level is done

	public FrogJumper frogJumperScript; //Reference to the frog

	public Camera mainCamera;
	public int currentLevelIndex;
	
	[ReadOnly]
	public bool canClick = true;
	
	void Start() {
		//init sound manager
		EduUtils.Sound.SoundManager.reset ();
		sManager = EduUtils.Sound.SoundManager.getInstance ();
		bgClip = sManager.addSound (bg, "BACKGROUND");
		bgClip.RelativeVolume = 0.126f;
		goodFXClip = sManager.addSound (goodFX, "SFX");
		badFXClip = sManager.addSound (badFX, "SFX");
		clickFXClip = sManager.addSound (clickFX, "SFX");
		jumpFXClip = sManager.addSound (jumpFX, "SFX");
		sManager.Play (bgClip).loop = true;

		addNextLevel (); //Ads first level
	}
	
	void addNextLevel() {
		// Fixed at 2, so only levels 0 and 1 are played whatever levels holds.
		if(currentLevelIndex >= 2) { //if no levels available end game
			Debug.Log ("End game good!");
            die();
			
			return;
		}
		
		levels[currentLevelIndex].SetActive(true); //Brings the next level
		
		//If first level frog is trigered by the first platform
		if(currentLevelIndex == 0) {
			frogJumperScript.FrogJumperLevelDone += levelDone;
		} else {
			
			// Always sets a new level
			levels[currentLevelIndex - 1].SetActive(false);
			mainCamera.transform.position = new Vector3(0, 0, mainCamera.transform.position.z);
			
			levels[currentLevelIndex].GetComponent<FrogTextCorrecter>().FrogTextCorrecterLevelDone += levelDone;
		}
		
		canClick = true;
	}
	
	private void levelDone() {
		// Input stays locked during the levelDelay pause. addNextLevel unlocks it again.
		canClick = false;
		
		currentLevelIndex++; //Adds one to current level
		
		//Adds new level after the level delay
		Invoke("addNextLevel", levelDelay);
	}
}
