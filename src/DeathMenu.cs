/*
 * Runs the game-over screen. Start restores the saved music and sound-effect settings. Each init
 * call records the best score and games played, lays out buttons for screen proportion, unlock
 * state and platform, fills in the score texts and may show an interstitial ad. Unless clicks are
 * disabled, Update polls the buttons every frame and dispatches by index, so the order of
 * buttonTlist decides which action each button triggers. Settings go to PlayerPrefs as soon as
 * they change.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeathMenu : MonoBehaviour {

	public Transform[] buttonTlist;
	public Camera cam;
	public Transform soundButtonTransform;
	public Transform SFXTransform;
	ButtonActions buttonActions;
	MenuSelect menuSelect;
	ScoreManagers scoreManagers;
	MusicManager musicManager;
	/// <summary>
	/// The next music state to apply, cycling 0, 1, 2 (see setSoundButton).
	/// </summary>
	int soundButtonState=1;
	bool SFXState=true;
	/// <summary>
	/// Counts init calls in this session only; it is never saved.
	/// </summary>
	int deathsCount;
	int TotalGamesPlayed;
	bool clicksDisabled;
	
	
	void Start () {
		

		menuSelect = transform.parent.GetComponent<MenuSelect> ();
		scoreManagers=GameObject.Find("Controller").GetComponent<ScoreManagers>();
		buttonActions = new ButtonActions(buttonTlist,cam);
		musicManager= GameObject.Find("MusicManager").GetComponent<MusicManager>();
		// Applying the stored state here also advances soundButtonState, so the first tap applies
		// the following state.
		if(PlayerPrefs.HasKey("soundButtonState")){
			
			soundButtonState=PlayerPrefs.GetInt("soundButtonState");
		}
		setSoundButton();
		
		if(PlayerPrefs.HasKey("SFXState")){
			
			SFXState=bool.Parse(PlayerPrefs.GetString("SFXState"));
		}
		setSoundFx(SFXState);


		
	// Prefetches the Chartboost more-apps page so that index 7 can show it.
	ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.GameOver);

	}
	
	/// <summary>
	/// Relies on menuSelect and musicManager, which Start assigns.
	/// </summary>
	public void init(){
		
		scoreManagers=GameObject.Find("Controller").GetComponent<ScoreManagers>();
		int bestScore=scoreManagers.score;
		TextMesh newBest=transform.Find("Titles/Score/text_NewBest").GetComponent<TextMesh>();
		newBest.text=string.Empty;
		// With no saved best, the current score becomes the best without showing NEW BEST.
		if (PlayerPrefs.HasKey ("BestScore")) {
			bestScore=PlayerPrefs.GetInt("BestScore");	
			if(scoreManagers.score>bestScore){
				bestScore=scoreManagers.score;
				PlayerPrefs.SetInt("BestScore",scoreManagers.score);
				newBest.text="NEW BEST";
				Dictionary<string,string> globeScore = new Dictionary<string, string>();
				// The analytics value rounds the new best down to a hundred and adds 100: 347
				// gives 3, then 400.
				int newB=(int)(bestScore/100f);
				float senten=newB*100+100;
				AchScript.leaderboardDone(scoreManagers.score);
				musicManager.playSound(Sounds.best);
				globeScore.Add("Session Count",senten.ToString());
				Analytics.logEventWithParameters("BestScore",globeScore, false);
			}
		}else{
			
			PlayerPrefs.SetInt("BestScore",scoreManagers.score);
		}
		
		if (PlayerPrefs.HasKey ("TotalGamesPlayed")) {
			TotalGamesPlayed=PlayerPrefs.GetInt("TotalGamesPlayed");	
		}
		// Lifetime counter. The achievement fires only on the run that makes it exactly 50.
		TotalGamesPlayed++;
		PlayerPrefs.SetInt("TotalGamesPlayed",TotalGamesPlayed);

		if(TotalGamesPlayed==50){
			AchScript.achievementDone(AchList.complete50Runs);
		}
		
		PlayerPrefs.Save ();
		
		// Each x is interpolated by the controller's resLerp, so at 0.5 Quit goes to x -1.13.
		transform.Find("Buttons/Quit").localPosition=new Vector3(Mathf.Lerp(-0.96f,-1.3f,menuSelect.controller.resLerp),1.9f,-1);
		transform.Find("Buttons/Achivements").localPosition=new Vector3(Mathf.Lerp(1.14f,1.53f,menuSelect.controller.resLerp),2,-1);
		transform.Find("Buttons/Leader").localPosition=new Vector3(Mathf.Lerp(0.66f,1.05f,menuSelect.controller.resLerp),2,-1);
		transform.Find("Buttons/SFXMute").localPosition=new Vector3(Mathf.Lerp(0.85f,1.26f,menuSelect.controller.resLerp),1.2f,-1);
		transform.Find("Buttons/SoundMute").localPosition=new Vector3(Mathf.Lerp(0.95f,1.35f,menuSelect.controller.resLerp),1.5f,-1);
		
		transform.Find("Titles/Score/text").GetComponent<TextMesh>().text=scoreManagers.score+"";
		// Shows displayScores minus the current score.
		transform.Find("Titles/NextZone/text").GetComponent<TextMesh>().text=scoreManagers.displayScores-scoreManagers.score+"";
		transform.Find ("Titles/BestScore/text").GetComponent<TextMesh> ().text = bestScore + "";
		
		
		deathsCount++;
		// When the game is unlocked, Upgrade moves to y -50 and Restart and MoreGames shift to new
		// heights.
		if(menuSelect.controller.GameUnlocked){
			
			transform.Find("Buttons/Upgrade").setLocalPosY(-50);
			transform.Find("Buttons/Restart").setLocalPosY(-1);
			transform.Find("Buttons/MoreGames").setLocalPosY(-1.74f);
		}
		
		// Android keeps Leader at y 2 and moves Achivements to y -50; every other platform does
		// the reverse.
		if(Application.platform==RuntimePlatform.Android ){
			print("Should be android ");
			transform.Find("Buttons/Achivements").setLocalPosY(-50);
			transform.Find("Buttons/Leader").setLocalPosY(2);
		}else if(Application.platform==RuntimePlatform.IPhonePlayer ){
			
			transform.Find("Buttons/Achivements").setLocalPosY(2);
			transform.Find("Buttons/Leader").setLocalPosY(-50);
		}else{
			
			transform.Find("Buttons/Achivements").setLocalPosY(2);
			transform.Find("Buttons/Leader").setLocalPosY(-50);
		}
		

		
	
		// Shows an ad on every fifth init call (5, 10, …), only while the game is locked and a
		// GameOver ad is available.
		if (AdMenager.hasAd (ChartboostSDK.CBLocation.GameOver) && deathsCount!=0 && deathsCount%5==0 && !menuSelect.controller.GameUnlocked) {
			
			AdMenager.ShowAd (ChartboostSDK.CBLocation.GameOver);
		}

		
	}
	
	
	/// <summary>
	/// The argument must be a boxed bool; any other type makes the cast throw InvalidCastException.
	/// </summary>
	public void DisableClicks(object flag){
		clicksDisabled=(bool)flag;
	}
	
	
	void Update(){
		if(!clicksDisabled)
			doButtonAction (this.buttonActions.getButtonClicks ());
		
	}
	
	/// <summary>
	/// The index is a position in buttonTlist; any value outside 0 to 7 does nothing.
	/// </summary>
	void doButtonAction(int index){
		
		//Restart
		if (index == 0) {
			print ("Restart");	
			menuSelect.ChangeMenu (Menus.hud);
			menuSelect.controller.RestartLevel();
			menuSelect.controller.UnpauseGame();
			// Caches the next GameOver ad right after the restart.
			AdMenager.cacheAd(ChartboostSDK.CBLocation.GameOver);
			
			

		
			//Quit
		} else if (index == 1) {
			menuSelect.ChangeMenu (Menus.start);
			print ("Quit");
			
		
			//Upgrate
		} else if (index == 2) {
			menuSelect.ChangeMenu (Menus.iap);	
			print ("Upgrade");
			
		
			//Achivment
		} else if (index == 3) {
			
			
			print ("Achivement");
			
			
		
			
			
			
			//Leaderboards
		} else if (index == 4) {
			AchScript.showLeaderBoards();
			
			
			print ("Achivement");
			
		
			
			
			//Sound Mute
		} else if (index == 5) {
			// Applies the current state and then advances it, so each tap steps to the next of
			// three music modes.
			setSoundButton();
			print ("Music Mute");
		
			//SFX Mute
		} else if (index == 6) {
			setSoundFx(!SFXState);
			print ("sfx Mute");
		
			//MoreGames
		} else if (index == 7) {
			
			// Shows the page only if it has been cached.
			if (ChartboostSDK.Chartboost.hasMoreApps (ChartboostSDK.CBLocation.GameOver)){
				
				ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.GameOver);
				
				
			}
			print ("MoreGames");
			
		}
	}
	
	/// <summary>
	/// States 0 and 1 show the same icons, with text "1" and "2"; state 2 shows the off icons and
	/// empty text. The applied state goes to ChangeDefaultTrack and is saved, then soundButtonState
	/// advances 0→1→2→0. A stored 2 shows off now and gives 0 on the next tap. Without
	/// soundButtonTransform nothing happens, and the state never advances.
	/// </summary>
	void setSoundButton(){

		
		if (soundButtonTransform != null) {
			
			if(soundButtonState==0){
				
				soundButtonTransform.Find("SoundOff").GetComponent<MeshRenderer>().enabled=false;
				soundButtonTransform.Find("SoundOn").GetComponent<MeshRenderer>().enabled=true;
				soundButtonTransform.Find("VisualTrack").GetComponent<MeshRenderer>().enabled=true;
				soundButtonTransform.Find("NoTrack").GetComponent<MeshRenderer>().enabled=false;
				soundButtonTransform.Find("text").GetComponent<TextMesh>().text=(soundButtonState+1)+"";
			}else if(soundButtonState==1){
				
				soundButtonTransform.Find("SoundOff").GetComponent<MeshRenderer>().enabled=false;
				soundButtonTransform.Find("SoundOn").GetComponent<MeshRenderer>().enabled=true;
				soundButtonTransform.Find("VisualTrack").GetComponent<MeshRenderer>().enabled=true;
				soundButtonTransform.Find("NoTrack").GetComponent<MeshRenderer>().enabled=false;
				soundButtonTransform.Find("text").GetComponent<TextMesh>().text=(soundButtonState+1)+"";
			}else if(soundButtonState==2){
				
				soundButtonTransform.Find("SoundOff").GetComponent<MeshRenderer>().enabled=true;
				soundButtonTransform.Find("SoundOn").GetComponent<MeshRenderer>().enabled=false;
				soundButtonTransform.Find("VisualTrack").GetComponent<MeshRenderer>().enabled=false;
				soundButtonTransform.Find("NoTrack").GetComponent<MeshRenderer>().enabled=true;
				soundButtonTransform.Find("text").GetComponent<TextMesh>().text="";
			}
			
			
			musicManager.ChangeDefaultTrack(soundButtonState);
			
			PlayerPrefs.SetInt("soundButtonState",soundButtonState);
			PlayerPrefs.Save ();
			
			soundButtonState++;
			
			if(soundButtonState>2) {				
				soundButtonState=0;
			}
			
			
		}

	}


	


	/// <summary>
	/// Shows On or Off, passes the flag to musicManager and saves it as "True" or "False", the text
	/// that bool.Parse reads in Start. Does nothing without SFXTransform.
	/// </summary>
	void setSoundFx(bool val){
		if (SFXTransform != null) {
			
		
			SFXState=val;
			
			SFXTransform.Find("On").GetComponent<MeshRenderer>().enabled=SFXState;
			SFXTransform.Find("Off").GetComponent<MeshRenderer>().enabled=!SFXState;
			
			musicManager.setSfxState(SFXState);
			
			PlayerPrefs.SetString("SFXState",SFXState.ToString());
			PlayerPrefs.Save();
			
			
		}

	}


}
