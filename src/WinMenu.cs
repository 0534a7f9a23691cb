/*
 * Handles the end-of-run screen. init compares the run's score with the stored best; on a new best
 * it saves it and reports it to the leaderboard and analytics. It also counts games played and
 * awards an achievement at 50. Update returns to the start menu on button 0 or Escape.
 */
using UnityEngine;
using System.Collections.Generic;

public class WinMenu : MonoBehaviour {

	public Transform[] buttonTlist;
	public Camera cam;

	private ButtonActions buttonActions;
	private MenuSelect menuSelect;
	private ScoreManagers scoreManagers;

	private TextMesh MainScoreBoard;
	private int TotalGamesPlayed;

	private bool clicksDisabled;

	void Start () {
		menuSelect = transform.parent.GetComponent<MenuSelect>();
		scoreManagers = GameObject.Find("Controller").GetComponent<ScoreManagers>();
		buttonActions = new ButtonActions(buttonTlist,cam);
	}

	public void DisableClicks(object flag)
	{
		clicksDisabled = (bool)flag;
	}
	public void init()
	{
		// On the first run with no stored best, the score is saved without a leaderboard or
		// analytics report.
		int BestScore = scoreManagers.score;

		transform.Find("Buttons/Quit").localPosition =new Vector3(Mathf.Lerp(1.14f,1.5f,menuSelect.controller.resLerp),1.95f,-1);

		if(PlayerPrefs.HasKey("BestScore"))
		{
			BestScore = PlayerPrefs.GetInt("BestScore");
			if(scoreManagers.score>BestScore)
			{
				BestScore = scoreManagers.score;
				PlayerPrefs.SetInt("BestScore",scoreManagers.score);


				Dictionary<string, string> param = new Dictionary<string, string>();

				// Rounds down to the hundred and adds 100; a score of 1234 gives 12 and then 1300.
				int temp = (int)(BestScore/100f);
				float var = temp*100+ 100;

				AchScript.leaderboardDone(scoreManagers.score);
				param.Add("Session Count", var.ToString());
				
				Analytics.logEventWithParameters("BestScore", param, false);
			}
		}
		else
		{
			PlayerPrefs.SetInt("BestScore",scoreManagers.score);
			
		}

		if(PlayerPrefs.HasKey("TotalGamesPlayed"))
		{
			TotalGamesPlayed = PlayerPrefs.GetInt("TotalGamesPlayed");
		}

		// Without a stored key the field starts at 0, so the first run counts as 1.
		TotalGamesPlayed++;

		PlayerPrefs.SetInt("TotalGamesPlayed",TotalGamesPlayed);

		// Equality means the achievement fires only on the run that makes the count exactly 50.
		if(TotalGamesPlayed==50)
		{
			AchScript.achievementDone(AchList.complete50Runs);
		}


		PlayerPrefs.Save();
	}
	// Update is called once per frame
	void Update () {
		if(!clicksDisabled)
			doButtonAction(buttonActions.getButtonClicks());
	}

	void doButtonAction(int index)
	{
		// Escape does the same as button 0.
		if(index == 0 || Input.GetKeyUp(KeyCode.Escape))
		{
			print("back");
			menuSelect.ChangeMenu(Menus.start);
		}
	}
}
