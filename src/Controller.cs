/*
 * Holds the pause and game-over flags, the starting checkpoint and zone, and a screen-shape
 * factor. It pauses itself on game over or win, and broadcasts restarts through the static _reInit
 * action.
 */
using UnityEngine;
using System;
public class Controller : MonoBehaviour {



	public bool gameOverFlag=false;
	/// <summary>
	/// CameraFollow reads this and gameOverFlag each frame and stops following while either is set.
	/// </summary>
	public bool gamePaused=true;
	private int _currentZone;
	private float Distance;
	public int DistanceFactor=4;
	public int totalNumberOfZones = 3;
	public bool GameUnlocked;
	public int startingCpindex;
	public int startingCp;
	public  int startingZone;
	public float resLerp;
	public static Action _reInit;




	private void OnEnable()
	{
		ScoreManagers.gameOver += GameOver;
		ScoreManagers.gameWin += GameOver;
	}
	
	private void OnDisable()
	{
		ScoreManagers.gameOver -= GameOver;
		ScoreManagers.gameWin-= GameOver;
	}

	// Use this for initialization
	void Start () {

		Application.targetFrameRate = 60;
		AchScript.inits ();

		if (PlayerPrefs.HasKey ("GameUnlocked")) {
			// The flag is stored as the text from bool.ToString and parsed back; on the first run
			// the inspector value is saved.
			GameUnlocked=bool.Parse(PlayerPrefs.GetString("GameUnlocked"));
				}
		else
		{
			PlayerPrefs.SetString("GameUnlocked",GameUnlocked.ToString());
		}


		gamePaused = true;
		float cur = Screen.height / (Screen.width * 1.0f);
		float preciousRatio =16 / 9.0f;
		float newRatio =4 / 3.0f;
		float deltaRatio = preciousRatio - newRatio;
		// Maps height divided by width linearly: 1920 high by 1080 wide (1.78) gives 0, a 4:3
		// ratio (1.33) gives 1, and anything wider clamps to 1.
		resLerp = (preciousRatio - cur) / deltaRatio;
		resLerp= Mathf.Clamp (resLerp, 0f, 1f);
		Analytics.startSession ("YOUR_FLURRY_API_KEY");
	}

	private void GameOver()
	{

		gameOverFlag = true;
		PauseGame ();

		


	}




	public void RestartLevel()
	{
		gameOverFlag = false;
		// Needs at least one subscriber, since invoking a null action throws.
		_reInit ();
	}


	public void PauseGame()
	{
		gamePaused = true;
	}
	
	public void UnpauseGame()
	{
		gamePaused = false;
	}






	public int currentZone
	{
		get
		{
			return _currentZone;
		}
		set
		{
			_currentZone = value;
		}
	}

	public  int getStartPoint()
	{
		// For example, startingCp 99 with factor 4 gives 396.
		return startingCp*DistanceFactor;
	}






}
