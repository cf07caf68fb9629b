/*
 * Runs the endless-runner round as a state machine over menu, countdown, play, pause and game
 * over. It scrolls fifteen segment prefabs, keeps the score and switches the UI panel's children
 * by name. MenuGame and StartGame both rebuild the segment row and reset the score; StartGame then
 * starts a countdown that Update turns into play. During play, PlayGame scrolls the segments, adds
 * to the score and speeds up until the granny child reports death. PauseGame toggles between pause
 * and the state it interrupted, freezing time through Time.timeScale, and the best score is stored
 * in PlayerPrefs under BestScore.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TunnelBehaviour : MonoBehaviour {

	public enum TunnelState { GAME_START, GAME_OVER, GAME_PAUSE, GAME_MENU, GAME_PLAY };


	/// <summary>
	/// StartGame restores this speed, and PlayGame's score bonus is measured from it.
	/// </summary>
	[Range(1.0f, 100.0f)]
	public float initialSegmentSpeed = 1.0f;
	/// <summary>
	/// Length of the countdown in seconds; each step of the countdown is one fifth of it.
	/// </summary>
	public float startGameDelay = 5.0f;

	private TunnelState tunnelState = TunnelState.GAME_MENU;
	/// <summary>
	/// The state to go back to when a pause ends.
	/// </summary>
	private TunnelState tunnelPreviousState = TunnelState.GAME_MENU;

	public List<GameObject> segments;

	public GameObject uiMenu;

	public Image imagePlayerScoreSplash;
	public Text textPlayerScore;
	public Text textPlayerBestScore;
	public Text textStartGo;
	public Text textStartOne;
	public Text textStartTwo;
	public Text textStartThree;
	public Image imageInstructions;
	/// <summary>
	/// Seconds elapsed in the countdown; reset by MenuGame, StartGame and when play begins.
	/// </summary>
	private float startGameTimer;

	private float playerScore;

	private int playerBestScore;
	
	/// <summary>
	/// The integer score must pass this value before the next score-text splash; it grows by one
	/// each time.
	/// </summary>
	private float playerScoreThreshold = 1.0f;

	/// <summary>
	/// The score at which the next image flash happens, stepping by 100.
	/// </summary>
	private float playerScoreSplashThreshold = 100.0f;

	private GrannyBehaviour granny;
	/// <summary>
	/// Current scroll speed in units per second; it grows during play.
	/// </summary>
	public float segmentSpeed = 1.0f;
	
	public void AddExtraPoints(float points) 
	{
		// Extra points appear in the score text on the next PlayGame frame and also count toward
		// splashes and the best score.
		playerScore += points;
	}

	public void MenuGame() 
	{
		// Restores normal time, since a pause may have set it to zero.
		Time.timeScale = 1.0f;
		this.tunnelPreviousState = this.tunnelState;
		this.tunnelState = TunnelState.GAME_MENU;

		this.startGameTimer = 0.0f;
		this.textStartThree.gameObject.SetActive(false);
		this.textStartTwo.gameObject.SetActive(false);
		this.textStartOne.gameObject.SetActive(false);
		this.textStartGo.gameObject.SetActive(false);
		this.imageInstructions.gameObject.SetActive(false);

		// Each child is tested against every name, so only a child whose name starts with a listed
		// name is switched; other children keep their state.
		for (int i = 0; i < uiMenu.transform.childCount; i++) {
			this.SetUIActive (ref uiMenu, i, "ButtonPause", false);
			this.SetUIActive (ref uiMenu, i, "TextPlayerScore", false);
			this.SetUIActive (ref uiMenu, i, "ButtonStartGame", true);
			this.SetUIActive (ref uiMenu, i, "BlurBackground", true);
			this.SetUIActive (ref uiMenu, i, "ButtonMusic", false);
			this.SetUIActive (ref uiMenu, i, "ButtonSFX", false);
			this.SetUIActive (ref uiMenu, i, "ButtonSoundMenu", true);
			this.SetUIActive (ref uiMenu, i, "ImageSlidersMenu", false);
			this.SetUIActive (ref uiMenu, i, "SliderMusicVolume", false);
			this.SetUIActive (ref uiMenu, i, "SliderSFX", false);
			this.SetUIActive (ref uiMenu, i, "GameOver", false);
			this.SetUIActive (ref uiMenu, i, "PauseGame", false);
		}

		// Old segments are destroyed and the list is rebuilt, so the row starts again from x = 0.
		foreach (GameObject go in this.segments) {
			Object.Destroy(go);
		}
		this.segments.Clear();

		int j;
		// Segments sit at y = -2. From the second one on, x is that segment's collider width times
		// its index, so with 10-unit segments index 3 sits at x = 30.
		for (j = 0; j < 15; j++) {
			GameObject go;
			this.LoadSegments(j, out go);
			go.transform.localPosition = new Vector3(0.0f,-2.0f,0.0f);
			this.segments.Add(go);
			if (this.segments.Count < 2) {
				continue;
			}
			Vector3 position = Vector3.zero;
			position.x = go.GetComponent<BoxCollider2D>().bounds.size.x * j;
			position.y = -2.0f;
			go.transform.localPosition = position;
		}
		this.playerBestScore = PlayerPrefs.GetInt("BestScore", 0);
		this.textPlayerBestScore.text = "Highscore: " + PlayerPrefs.GetInt("BestScore", 0).ToString();

		this.playerScore = 0.0f;
		this.playerScoreThreshold = 1.0f;
		this.playerScoreSplashThreshold = 100.0f;
		granny.GrannyReset ();
	}

	public void StartGame() 
	{
		Time.timeScale = 1.0f;
		this.tunnelPreviousState = this.tunnelState;
		this.tunnelState = TunnelState.GAME_START;

		for (int i = 0; i < uiMenu.transform.childCount; i++) {
			this.SetUIActive (ref uiMenu, i, "ButtonPause", true);
			this.SetUIActive (ref uiMenu, i, "TextPlayerScore", true);
			this.SetUIActive (ref uiMenu, i, "ButtonStartGame", false);
			this.SetUIActive (ref uiMenu, i, "BlurBackground", false);
			this.SetUIActive (ref uiMenu, i, "ButtonMusic", false);
			this.SetUIActive (ref uiMenu, i, "ButtonSFX", false);
			this.SetUIActive (ref uiMenu, i, "ButtonSoundMenu", false);
			this.SetUIActive (ref uiMenu, i, "ImageSlidersMenu", false);
			this.SetUIActive (ref uiMenu, i, "SliderMusicVolume", false);
			this.SetUIActive (ref uiMenu, i, "SliderSFX", false);
			this.SetUIActive (ref uiMenu, i, "GameOver", false);
			this.SetUIActive (ref uiMenu, i, "PauseGame", false);
		}

		this.startGameTimer = 0.0f;
		this.textStartThree.gameObject.SetActive(false);
		this.textStartTwo.gameObject.SetActive(false);
		this.textStartOne.gameObject.SetActive(false);
		this.textStartGo.gameObject.SetActive(false);
		this.imageInstructions.gameObject.SetActive(false);

		foreach (GameObject go in this.segments) {
			Object.Destroy(go);
		}
		this.segments.Clear();

		int j;
		for (j = 0; j < 15; j++) {
			GameObject go;
			this.LoadSegments(j, out go);
			go.transform.localPosition = new Vector3(0.0f,-2.0f, 0.0f);
			this.segments.Add(go);
			if (this.segments.Count < 2) {
				continue;
			}
			Vector3 position = Vector3.zero;
			position.x = go.GetComponent<BoxCollider2D>().bounds.size.x * j;
			position.y = -2.0f;
			go.transform.localPosition = position;
		}
		this.playerBestScore = PlayerPrefs.GetInt("BestScore", 0);
		this.playerScore = 0.0f;
		this.playerScoreThreshold = 1.0f;
		this.playerScoreSplashThreshold = 100.0f;
		this.textPlayerScore.text = ((int)this.playerScore).ToString();
		// Speed goes back to its initial value, so the score bonus starts again from zero.
		this.segmentSpeed = initialSegmentSpeed;
		granny.GrannyReset ();
	}

	public void PauseGame()
	{
		// From pause it returns to the saved state. Play and the countdown are saved and frozen.
		// From the menu or game over the state stays unchanged, but the UI below still toggles.
		if (this.tunnelState == TunnelState.GAME_PAUSE){
			this.tunnelState = this.tunnelPreviousState;
			Time.timeScale = 1.0f;
		} else if(this.tunnelState == TunnelState.GAME_PLAY){
			this.tunnelPreviousState = TunnelState.GAME_PLAY;
			this.tunnelState = TunnelState.GAME_PAUSE;
			Time.timeScale = 0.0f;
		} else if (this.tunnelState == TunnelState.GAME_START) {
			this.tunnelPreviousState = TunnelState.GAME_START;
			this.tunnelState = TunnelState.GAME_PAUSE;
			Time.timeScale = 0.0f;
		}

		for (int i = 0; i < uiMenu.transform.childCount; i++) {
			// Each listed child flips its own active flag, so one call shows the pause menu and
			// the next hides it. The pause button stays on, and the sliders, start button and
			// game-over panel are turned off.
			bool uiActive = !uiMenu.transform.GetChild(i).gameObject.activeSelf;
			
			this.SetUIActive (ref uiMenu, i, "ButtonPause", true);
			this.SetUIActive (ref uiMenu, i, "TextPlayerScore", uiActive);
			this.SetUIActive (ref uiMenu, i, "ButtonStartGame", false);
			this.SetUIActive (ref uiMenu, i, "ButtonMusic", uiActive);
			this.SetUIActive (ref uiMenu, i, "ButtonSFX", uiActive);
			this.SetUIActive (ref uiMenu, i, "ButtonSoundMenu", uiActive);
			this.SetUIActive (ref uiMenu, i, "ImageSlidersMenu", false);
			this.SetUIActive (ref uiMenu, i, "BlurBackground", uiActive);
			this.SetUIActive (ref uiMenu, i, "PauseGame", uiActive);
			this.SetUIActive (ref uiMenu, i, "SliderMusicVolume", false);
			this.SetUIActive (ref uiMenu, i, "SliderSFX", false);
			this.SetUIActive (ref uiMenu, i, "GameOver", false);
		}
		
		this.textPlayerBestScore.text = "Highscore: " + PlayerPrefs.GetInt("BestScore", 0).ToString();
    }

	// Use this for initialization
	void Start () 
	{
		this.segmentSpeed = initialSegmentSpeed;
		// The granny must be a child of this object; the reset, run and death checks all go
		// through it.
		this.granny = this.gameObject.GetComponentInChildren<GrannyBehaviour>();
		this.textPlayerBestScore.text = "Highscore: " + PlayerPrefs.GetInt("BestScore", 0).ToString();

		int i;
		// Start builds the first row itself, so segments exist before any menu call.
		for (i = 0; i < 15; i++) {
			GameObject go;
			this.LoadSegments(i, out go);
			go.transform.localPosition = new Vector3(0.0f,-2.0f,0.0f);
			this.segments.Add(go);
			if (this.segments.Count < 2) {
				continue;
			}
			Vector3 position = Vector3.zero;
			position.x = go.GetComponent<BoxCollider2D>().bounds.size.x * i;
			position.y = -2.0f;
			go.transform.localPosition = position;
		}

		// Debug builds only log missing references; nothing is repaired.
		if (Debug.isDebugBuild) {
			if (granny == null) {
				Debug.Log (typeof(GrannyBehaviour) + "granny is null: => " +granny);
			}
			if (segments == null ) {
				Debug.Log("List of segments is null: => " +segments);
			}	
			if (segments.Count <= 0 ) {
				Debug.Log("Count of segments is: => " +segments.Count);
			}			
			if(uiMenu == null){
				Debug.Log(typeof(GameObject).Name + " uiPanelMainMenu is null: => " + uiMenu);
			}
			if(textPlayerScore == null){
				Debug.Log(typeof(Text).Name + " textPlayerScore is null: => " + textPlayerScore);
			}
			if(textPlayerScore == null){
				Debug.Log(typeof(Text).Name + " textPlayerScore is null: => " + textPlayerScore);
			}
			if(textPlayerBestScore == null){
				Debug.Log(typeof(Text).Name + " textPlayerBestScore is null: => " + textPlayerBestScore);
			}
			if(textStartGo == null){
				Debug.Log(typeof(Text).Name + " textStartGo is null: => " + textStartGo);
			}
			if(textStartOne == null){
				Debug.Log(typeof(Text).Name + " textStartOne is null: => " + textStartOne);
			}
			if(textStartTwo == null){
				Debug.Log(typeof(Text).Name + " textStartTwo is null: => " + textStartTwo);
			}
			if(textStartThree == null){
				Debug.Log(typeof(Text).Name + " textStartThree is null: => " + textStartThree);
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		switch (this.tunnelState) 
		{
		case TunnelState.GAME_START:
			// The checks run from the latest step down, so each frame shows the right one. With
			// the default 5 seconds: at 1 s Three and the instructions appear, at 2 s Two, at 3 s
			// One, at 4 s Go, and at 5 s play starts and the granny runs.
			this.startGameTimer += Time.deltaTime;
			if (this.startGameTimer >= this.startGameDelay) {
				this.startGameTimer = 0.0f;
				this.imageInstructions.gameObject.SetActive(false);
				this.textStartGo.gameObject.SetActive(false);
				this.tunnelPreviousState = this.tunnelState;
				this.tunnelState = TunnelState.GAME_PLAY;
				this.granny.GrannyRun();
			} else if (this.startGameTimer >= this.startGameDelay * (4.0f/5.0f)) {
				this.textStartOne.gameObject.SetActive(false);
				this.textStartGo.gameObject.SetActive(true);
			} else if (this.startGameTimer >= this.startGameDelay * (3.0f/5.0f)) {
				this.textStartTwo.gameObject.SetActive(false);
				this.textStartOne.gameObject.SetActive(true);
			} else if (this.startGameTimer >= this.startGameDelay * (2.0f/5.0f)) {
				this.textStartThree.gameObject.SetActive(false);
				this.textStartTwo.gameObject.SetActive(true);
			} else if (this.startGameTimer >= this.startGameDelay * (1.0f/5.0f)) {
				this.textStartThree.gameObject.SetActive(true);
				this.imageInstructions.gameObject.SetActive(true);
			}
			break;
		case TunnelState.GAME_OVER:
			// GameOver runs every frame in this state and re-applies the same UI.
			this.GameOver();
			break;
		case TunnelState.GAME_PAUSE:
			break;
		case TunnelState.GAME_MENU:
			break;
		case TunnelState.GAME_PLAY:
			this.PlayGame();
			break;
		default:
			break;
		}
	}

	void PlayGame() 
	{
		// The score grows by one per second, plus a per-frame bonus of a hundredth of the speed
		// gained; at 2 above the start speed that adds 0.02 every frame.
		this.playerScore += Time.deltaTime + ((this.segmentSpeed-this.initialSegmentSpeed) / 100.0f);
		this.textPlayerScore.text = ((int)this.playerScore).ToString();

		bool playerScored = playerScore > 0.0f;
		// A score of 2.1 gives int 2 > threshold 1, so the text splash restarts and the threshold
		// becomes 2; the next splash comes once the integer score passes 2.
		bool playerCanScore = (int)this.playerScore > this.playerScoreThreshold;
		if(playerScored && playerCanScore)
		{
			this.textPlayerScore.GetComponent<TextSplashBehaviour>().ResetTimer();
			this.playerScoreThreshold += 1.0f;
		}

		// The image flashes to alpha 0.8 when the integer score passes 100, 200 and so on;
		// otherwise it fades by 0.05 per frame down to 0, which takes 16 frames from a flash.
		playerCanScore = playerScore > 0.0f && (int)this.playerScore > this.playerScoreSplashThreshold;
		if(playerCanScore)
		{
			Color color = this.imagePlayerScoreSplash.color;
			color.a = 0.8f;
			this.imagePlayerScoreSplash.color = color;
			this.playerScoreSplashThreshold += 100.0f;
		}
		else
		{
			Color color = this.imagePlayerScoreSplash.color;
			color.a -= 0.05f;
            if (color.a < 0f) {
                color.a = 0f;
            }
			this.imagePlayerScoreSplash.color = color;
		}
		// playerBestScore is read only at reset, so once it is beaten the new score is written
		// every frame.
		if ((int)this.playerScore > this.playerBestScore)
		{
			PlayerPrefs.SetInt("BestScore", (int)this.playerScore);
		}
		foreach (GameObject go in this.segments) {
			Vector3 position = go.transform.localPosition;
			position.x -= this.segmentSpeed * Time.deltaTime;
			float wrapEdge = -20.0f;
			// The wrap test uses the position from before this frame's move. A segment past x =
			// -20 jumps forward by its width times the count (10 × 15 = 150), landing after the
			// last segment, and its collectables are turned back on.
			if(go.transform.localPosition.x < wrapEdge) {
				position.x += go.GetComponent<BoxCollider2D>().bounds.size.x * this.segments.Count;
				Transform collectables = go.transform.Find("Collectables");
				if(collectables != null) {   
					for (int i = 0; i < collectables.childCount ; i++ ) {
						collectables.GetChild(i).gameObject.SetActive(true);
					}
				}
			}
			go.transform.localPosition = position;
		}
		// Speed rises by 0.2 units per second for every second of play.
		this.segmentSpeed += Time.deltaTime/5.0f;

		// Play ends only when the granny reports death; GameOver then takes over from Update.
		if(granny.IsGrannyDead) {
			this.tunnelPreviousState = this.tunnelState;
			this.tunnelState = TunnelState.GAME_OVER;
		}
	}

	void GameOver() 
	{
		for (int i = 0; i < uiMenu.transform.childCount; i++) {
			this.SetUIActive (ref uiMenu, i, "ButtonPause", false);
			this.SetUIActive (ref uiMenu, i, "TextPlayerScore", true);
			this.SetUIActive (ref uiMenu, i, "ButtonMusic", false);
			this.SetUIActive (ref uiMenu, i, "ButtonSFX", false);
			this.SetUIActive (ref uiMenu, i, "ButtonSoundMenu", false);
			this.SetUIActive (ref uiMenu, i, "ImageSlidersMenu", false);
			this.SetUIActive (ref uiMenu, i, "SliderMusicVolume", false);
			this.SetUIActive (ref uiMenu, i, "SliderSFX", false);
			this.SetUIActive (ref uiMenu, i, "GameOver", true);
			this.SetUIActive (ref uiMenu, i, "ButtonStartGame", false);
		}	
	}

	void SetUIActive(ref GameObject parent, int index, string name, bool status)
	{
		// Acts only if the child at index has a name starting with name; callers loop index over
		// every child.
		if( parent.transform.GetChild(index).name.StartsWith(name) ) 
		{
			parent.transform.GetChild(index).gameObject.SetActive(status);
		}
	}

	void SetSegment(string prefabName, Transform parent, out GameObject segment) 
	{
		// Loads the named prefab from a Resources folder and instantiates it under this object.
		segment = Object.Instantiate(Resources.Load<GameObject>(prefabName), this.transform);
	}

	void LoadSegments (int index, out GameObject segment)
	{
		// Indices 0 to 14 each map to a prefab and fix the order of the row; any other index gives
		// null.
		switch (index) {
		case 0://out of the box park
			this.SetSegment("SegmentPark", this.transform, out segment);
			break;
		case 1://out of the box park
			this.SetSegment("SegmentPark", this.transform, out segment);
			break;
		case 2://end of segment park
			this.SetSegment("SegmentParkBin", this.transform, out segment);
			break;
		case 3://park town switch
			this.SetSegment("SegmentParkTown", this.transform, out segment);
			break;
		case 4://out of the box town
			this.SetSegment("SegmentTown", this.transform, out segment);
			break;
		case 5://town with bins
			this.SetSegment("SegmentTownBin", this.transform, out segment);
			break;
		case 6://town with basketball
			this.SetSegment("SegmentTownBasketball", this.transform, out segment);
			break;
		case 7://city
			this.SetSegment("SegmentCity", this.transform, out segment);
			break;
		case 8://city bin
			this.SetSegment("SegmentCityBin", this.transform, out segment);
			break;
		case 9://city skater
			this.SetSegment("SegmentCitySkater", this.transform, out segment);
			break;
		case 10://town w/bin
			this.SetSegment("SegmentTownBin", this.transform, out segment);
			break;
		case 11://town w/basketball
			this.SetSegment("SegmentTownBasketball", this.transform, out segment);
			break;
		case 12://town w/bin
			this.SetSegment("SegmentTownBin", this.transform, out segment);
			break;
		case 13://town park switch
			this.SetSegment("SegmentTownPark", this.transform, out segment);
			break;
		case 14:
			this.SetSegment("SegmentParkSkater", this.transform, out segment);
			break;
		default:
			segment = null;
		break;
		}
	}
}
