/*
 * Turns the player's z distance into the score and reports the run's end. On each unpaused frame,
 * score is the distance from PlayerStartPos divided by DistanceFactor, and the HUD shows it along
 * with displayScores minus score. Death fires gameOver once per run, since runEnded blocks repeats
 * until _reInit clears it.
 */
using UnityEngine;
using System;

public class ScoreManagers : MonoBehaviour {

	public static Action gameOver;
	public static Action gameWin;
	public static Action _initBoost;
	public static Action absBoom;
	public static Action<int> ChangeZone;

	public int score;
	public int displayScores;

	private Controller controller;
	private PlayerController playerController;
	private PatchGenerator patchGenerator;
	private HudMenu hudMenu;
	private bool runEnded;

	void Start () {
		controller = GetComponent<Controller>();
		playerController = GameObject.Find("Player").GetComponent<PlayerController>();
		patchGenerator = GameObject.Find("PatchesGroup").GetComponent<PatchGenerator>();
		hudMenu = GameObject.Find("MenusGroup").GetComponent<MenuSelect>().menuList[(int)Menus.hud].GetComponent<HudMenu>();
	}

	void OnEnable()
	{
		Controller._reInit += reInit;
	}

	void OnDisable()
	{
		Controller._reInit -= reInit;
	}

	void reInit()
	{
		runEnded = false;
		// Takes the entry after startingCpindex, so the list needs at least startingCpindex + 2
		// items.
		displayScores = patchGenerator.CheckPointsPositionList[controller.startingCpindex + 1];
	}

	void Update () {
		if (controller.gamePaused || controller.gameOverFlag)
			return;

		// The cast truncates: 95 units at a DistanceFactor of 10 gives 9.
		score = (int)((playerController.transform.position.z - playerController.PlayerStartPos.z) / controller.DistanceFactor);
		hudMenu.SetMainScoreBord(score + "");
		hudMenu.SetMainNextCpBord(displayScores - score + "");
	}

	public void Death()
	{
		if (runEnded)
			return;
		runEnded = true;
		gameOver();
	}

	public void win()
	{
		gameWin();
	}

	public void ChangeZoned()
	{
		ChangeZone(patchGenerator.currentPart);
	}
}
