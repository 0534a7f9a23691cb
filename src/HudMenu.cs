/*
 * Runs the in-game HUD: the score texts, a tutorial panel and a pause button. Button 0 or Escape
 * flips the player's HudCleared flag. Clearing it shows the tutorial, moves the pause button to y
 * 50 and slows time to 0.1 with zero player speed. Setting it hides the tutorial, restores the
 * pause button's original height and resumes at full speed. While the HUD is enabled, game-over
 * and win events also move the pause button to y 50.
 */
using UnityEngine;

public class HudMenu : MonoBehaviour {

	public Transform[] buttonTlist;
	public Camera cam;
	ButtonActions buttonActions;
	MenuSelect menuSelect;
	ScoreManagers scoreManagers;
	TextMesh MainScoreBoard;
	TextMesh cpBoard;
	PlayerController playerController;
	float pauseButtonY;
	bool clicksDisabled;
	
	void Start () {
	
	
		menuSelect = transform.parent.GetComponent<MenuSelect> ();
		scoreManagers=GameObject.Find("Controller").GetComponent<ScoreManagers>();
		buttonActions = new ButtonActions(buttonTlist,cam);
		playerController = GameObject.Find ("Player").GetComponent<PlayerController> ();
		// Saved once so that RemoveTutorial can put the button back after init or GameOver has
		// moved it.
		pauseButtonY = GameObject.Find ("Buttons/Pause").transform.localPosition.y;
	
	}
	
	void OnEnable(){
		
		
		// Subscribed only while enabled and removed in OnDisable, so a disabled HUD receives no
		// events.
		ScoreManagers.gameOver+=GameOver;
		ScoreManagers.gameWin+=GameOver;
		
	}
	
	void OnDisable(){
		
		ScoreManagers.gameOver-=GameOver;
		ScoreManagers.gameWin-=GameOver;
		
		
		
	}
	
	
	/// <summary>
	/// MainScoreBoard and cpBoard are assigned in init, so these setters need init to have run
	/// first.
	/// </summary>
	public void SetMainScoreBord(string text){
		
		MainScoreBoard.text = text;
		
		
	}
	public void SetMainNextCpBord(string text){
		
		cpBoard.text = text;
		
		
	}

	public void init(){

		
		MainScoreBoard = transform.Find("Titles/Score/text").GetComponent<TextMesh>();
		cpBoard = transform.Find("Titles/NextCp/text").GetComponent<TextMesh>();

		Vector3 x= transform.Find("Titles/Tutorial").localPosition;
		
		x.x=0;
		
		transform.Find("Titles/Tutorial").localPosition=x;

		GameObject.Find("Buttons/Pause").transform.setLocalPosY(50);	
		

	
	}
	
	public void RemoveTutorial(){
		
		
		Vector3 x= transform.Find("Titles/Tutorial").localPosition;
		
		x.x=20;

		transform.Find("Titles/Tutorial").localPosition=x;

		GameObject.Find("Buttons/Pause").transform.setLocalPosY(pauseButtonY);
	}
	
	
	void GameOver(){
		
		
		GameObject.Find("Buttons/Pause").transform.setLocalPosY(50);
		
	}
	
	
	public void DisableClicks(object flag){
		clicksDisabled=(bool)flag;
	}
	
	
	void Update(){
		if(clicksDisabled)
			return;
		doButtonAction (this.buttonActions.getButtonClicks ());
		
		if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			doButtonAction(0);
			
		}
	}
	
	void doButtonAction(int index){
		if (index == 0) {
			
			if(playerController.HudCleared){
				
				playerController.HudCleared=false;
				init();
				playerController.speedMul=0;
				// Time keeps running at a tenth of normal speed rather than stopping.
				Time.timeScale=0.1f;
				
				
			}else{
				RemoveTutorial();
				playerController.HudCleared=true;
				Time.timeScale=1;
				playerController.speedMul=1;
				GameObject.Find("MusicManager").GetComponent<MusicManager>().playSound(Sounds.start);
			}
			
			
			
		
		}

	}


}
