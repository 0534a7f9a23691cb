/*
 * Drives the game's menus the way a player would, through taps, keys and frame steps on `Host`,
 * and checks the resulting scene objects, `PlayerPrefs`, music sources and `Engine` log lines. The
 * helpers set up one launch each: `ToStart` lands on the start map, `Unsold` wipes all prefs for a
 * first launch, and `Run` starts a run with obstacles switched off. `Die` ends a run and waits for
 * the death screen. Each test relaunches before use and then depends on its own order of calls,
 * because every step reads what the previous taps left on screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	/// <summary>
	/// Path prefixes for the menu trees; `V` is the checkpoint map inside the start screen's
	/// scroll.
	/// </summary>
	const string S = "MenusGroup/Start/", V = S + "Scroll/Map/Visual/", D = "MenusGroup/Death/", P = "MenusGroup/PopUp/", I = "MenusGroup/Info/";

	/// <summary>
	/// Taps hit the node's `Collider` child, so callers pass the visual parent's path.
	/// </summary>
	static void Tap(string node) => Host.Tap(node + "/Collider");
	/// <summary>
	/// `Cp(4)` taps `MenusGroup/Start/Scroll/Map/Visual/CP4/Collider`.
	/// </summary>
	static void Cp(int i) => Tap(V + "CP" + i);
	static MusicManager Music => Play.Get<MusicManager>("MusicManager");
	/// <summary>
	/// The `true` argument also collects sources on inactive children; only clips that are playing
	/// and whose name starts with `Voice` are returned.
	/// </summary>
	static string[] Voices() => Music.GetComponentsInChildren<AudioSource>(true).Where(a => a.isPlaying && a.clip.name.StartsWith("Voice")).Select(a => a.clip.name).ToArray();
	/// <summary>
	/// Local y, relative to the parent, so it measures movement inside a scroll or map.
	/// </summary>
	static float Y(string path) => GameObject.Find(path).transform.localPosition.y;

	/// <summary>
	/// Prefs are passed on to `Play.Launch` as the callers give them, in name, value pairs; the 60
	/// frames let the start screen settle before the first tap.
	/// </summary>
	static void ToStart(params object[] prefs)
	{
		Play.Launch(prefs);
		Host.Tap(Play.InitialTap);
		Host.Frames(60);
	}

	// A first launch: no prefs but those given, so no "SaleBanner".
	static void Unsold(int cpPassed = 0, int best = 0)
	{
		// Clearing every pref means no sale flag is left, so the sale pop-up counts as unseen.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("CpPassed", cpPassed);
		PlayerPrefs.SetInt("BestScore", best);
		// Restores normal time so frames advance even if the previous test left the game paused.
		Time.timeScale = 1;
		// Clearing the log makes `Play.Logged` counts start from this launch.
		Engine.log.Clear();
		Host.Launch();
	}

	static void Die()
	{
		Play.Score.Death();
		// 130 frames is the wait every test uses before reading the death or win screen.
		Host.Frames(130);
	}

	static void Run(params object[] prefs)
	{
		Play.Launch(prefs);
		Play.StartRun();
		// With obstacles off, nothing ends the run except an explicit `Death` or `win`.
		GameObject.Find("ObstacleManager").SetActive(false);
		Host.Frames(60);
	}

	static void RunAndDie(params object[] prefs)
	{
		Run(prefs);
		Die();
	}

	[Fact]
	public void LaunchLoadsTheGameSceneShowsTheInitialScreenAndStartsAnalytics()
	{
		Play.Launch();
		Assert.Null(GameObject.Find("InitialScript"));
		Assert.True(Play.Shows(Menus.initial));
		Assert.Equal(1, Play.Logged("Flurry startSession"));
		Assert.Equal(1, Play.Logged("GameLaunched"));
		Assert.Equal(0, Play.Logged("Error"));
	}

	[Fact]
	public void InitialTapOpensTheMapWithProgressBestScoreAndTheSaleOnlyOnTheFirstLaunch()
	{
		// With three checkpoints passed, CP0 to CP3 show unlocked and CP4 to CP12 show locked.
		Unsold(3, 1500);
		Host.Tap(Play.InitialTap);
		Assert.True(Play.Shows(Menus.start));
		for (int i = 0; i < 13; i++)
		{
			Assert.Equal(i <= 3, Play.Get<MeshRenderer>(V + "CP" + i + "/Unlocked").enabled);
			Assert.Equal(i > 3, Play.Get<MeshRenderer>(V + "CP" + i + "/Locked").enabled);
		}
		Assert.Equal("1500", Play.Text(V + "Best/BestScore"));
		// The best-score marker rises in proportion to the best: 9.5 * 1500 / 2999 ≈ 4.752,
		// compared to three decimals.
		Assert.Equal(9.5f * 1500 / 2999, Y(V + "Best"), 3);
		Assert.Equal("Sale", Play.Text(P + "Titles/header/text"));
		// A second launch keeps the prefs written by the first, so no sale pop-up opens.
		Host.Launch();
		Host.Tap(Play.InitialTap);
		Assert.Null(GameObject.Find("MenusGroup/PopUp"));
	}

	[Fact]
	public void StartScreenChoosesAnAllowedCheckpointAndItsButtonsOpenWhatTheyName()
	{
		ToStart("CpPassed", 5);
		Cp(4);
		// Compares the index, the start value and the stored pref in one tuple.
		Assert.Equal((4, 999, 4), (Play.Controller.startingCpindex, Play.Controller.startingCp, PlayerPrefs.GetInt("StoredSelectedCP")));
		Tap(S + "Buttons/Info");
		Assert.True(Play.Shows(Menus.info));
		// Escape from Info returns to start, a second Escape opens the quit pop-up and a third
		// closes it.
		Host.Key(KeyCode.Escape);
		Tap(S + "Buttons/MoreGames");
		Assert.Equal(1, Play.Logged("showed more apps at Main Menu"));
		Host.Key(KeyCode.Escape);
		Assert.Equal("Quit HEX", Play.Text(P + "Titles/header/text"));
		Host.Key(KeyCode.Escape);
		Host.Frames(60);
		// CP2 is refused with five passed; the store opens and one of four voice clips plays.
		Cp(2);
		Assert.True(Play.Shows(Menus.iap));
		Assert.Contains(Voices(), v => new[] { "Voice4", "Voice5", "Voice6", "Voice7" }.Contains(v));
		ToStart();
		Tap(S + "Buttons/Upgrade");
		Assert.True(Play.Shows(Menus.iap));
	}

	[Fact]
	public void CheckpointsAreChosenOnlyWhereTheGameAllows()
	{
		// Three passed with CP2 stored: CP4 is ignored and the index stays 2, CP0 is accepted, and
		// CP1 sends the player to the store.
		ToStart("CpPassed", 3, "StoredSelectedCP", 2);
		Cp(4);
		Assert.True(Play.Shows(Menus.start) && Play.Controller.startingCpindex == 2);
		Cp(0);
		Assert.Equal(0, Play.Controller.startingCpindex);
		Cp(1);
		Assert.True(Play.Shows(Menus.iap));
		// Even when unlocked, CP10 lies past the eight passed, so CP7 stays chosen.
		ToStart("CpPassed", 8, "GameUnlocked", "True");
		Cp(7);
		Cp(10);
		Assert.True(Play.Shows(Menus.start) && Play.Controller.startingCpindex == 7);
		ToStart("CpPassed", 12, "GameUnlocked", "True");
		// CP12 is not taken as the start index, but Start still unpauses the game without logging
		// an error.
		Cp(12);
		Assert.NotEqual(12, Play.Controller.startingCpindex);
		Host.Tap(Play.StartButton);
		Assert.False(Play.Controller.gamePaused);
		Assert.Equal(0, Play.Logged("Error"));
	}

	[Fact]
	public void StartButtonRestartsTheLevelAtTheChosenCheckpointWithTheGameMusicAndTheHudTapRuns()
	{
		ToStart("CpPassed", 5, "StoredSelectedCP", 4);
		Host.Tap(Play.StartButton);
		Assert.True(Play.Shows(Menus.hud));
		Assert.False(Play.Controller.gamePaused);
		// Checkpoint 4 puts the player at z = 999 * 4 = 3996.
		Assert.Equal(999 * 4, Play.Player.position.z);
		Host.Frames(30);
		// Only the third music track plays; the first two are silent.
		Assert.Equal(new[] { 0f, 0, 1 }, Music.MusicList.Select(m => m.volume));
		GameObject.Find("ObstacleManager").SetActive(false);
		Host.Frames(30);
		// The player waits at the checkpoint until the HUD is tapped.
		Assert.Equal(999 * 4, Play.Player.position.z);
		Host.Tap(Play.HudTap);
		Host.Frames(30);
		Assert.True(Play.Player.position.z > 999 * 4);
	}

	[Fact]
	public void DeathScreenShowsTheRunAndItsButtonsLeadOn()
	{
		RunAndDie("BestScore", 2);
		int s = Play.Score.score;
		// Any score above the stored best of 2 shows `NEW BEST`.
		Assert.True(Play.Shows(Menus.death) && s > 2);
		// The next-zone text is 99 minus the score; a score of 40 would show `59`.
		Assert.Equal(new[] { "NEW BEST", s + "", 99 - s + "", s + "" }, new[] { "Score/text_NewBest", "Score/text", "NextZone/text", "BestScore/text" }.Select(t => Play.Text(D + "Titles/" + t)));
		Assert.Contains("Voice1", Voices());
		Tap(D + "Buttons/Leader");
		Assert.Equal(1, Play.Logged("Leaderboards: "));
		Tap(D + "Buttons/MoreGames");
		Assert.Equal(1, Play.Logged("showed more apps at Game Over"));
		Tap(D + "Buttons/Restart");
		// Restart begins again from z = 0 because no checkpoint was chosen.
		Assert.True(Play.Shows(Menus.hud) && !Play.Controller.gamePaused && Play.Player.position.z == 0);
		Die();
		Tap(D + "Buttons/Quit");
		Assert.True(Play.Shows(Menus.start));
		Host.Tap(Play.StartButton);
		Die();
		Tap(D + "Buttons/Upgrade");
		Assert.True(Play.Shows(Menus.iap));
	}

	[Fact]
	public void DeathScreenMusicAndEffectsButtonsCycleApplyAndAreKeptForTheNextLaunch()
	{
		RunAndDie();
		// The query is lazy: the taps happen only when `ToArray` enumerates it below, once per
		// element, and enumerating it again would tap again.
		var states = Enumerable.Range(0, 3).Select(_ =>
		{
			Tap(D + "Buttons/SoundMute");
			Host.Frames(30);
			return (PlayerPrefs.GetInt("soundButtonState"), Play.Text(D + "Buttons/SoundMute/text"), Music.MusicList[0].volume);
		});
		// Each tap moves the music state on through 2, 0, 1; only state 2 silences the first track
		// and clears the label.
		Assert.Equal(new[] { (2, "", 0f), (0, "1", 1), (1, "2", 1) }, states.ToArray());
		// A fourth tap returns to state 2, so music stays off for the relaunch below.
		Tap(D + "Buttons/SoundMute");
		Tap(D + "Buttons/SFXMute");
		// Turning effects off writes two string prefs and hides the `On` renderer.
		Assert.Equal(("False", "False", false), (PlayerPrefs.GetString("SFXState"), PlayerPrefs.GetString("enableSound"), Play.Get<MeshRenderer>(D + "Buttons/SFXMute/On").enabled));
		Host.Launch();
		Host.Tap(Play.InitialTap);
		Assert.Equal(0, Music.MusicList[0].volume);
		// After the relaunch, the stored settings keep music silent and no voice clip plays.
		Assert.Empty(Voices());
	}

	[Fact]
	public void BestScoreIsKeptWhenNotBeatenAndSetOnTheFirstRun()
	{
		RunAndDie("BestScore", 900);
		// A score below 900 leaves the best untouched and logs no `BestScore` event.
		Assert.Equal(("", "900"), (Play.Text(D + "Titles/Score/text_NewBest"), Play.Text(D + "Titles/BestScore/text")));
		Assert.Equal(900, PlayerPrefs.GetInt("BestScore"));
		Assert.Equal(0, Play.Logged("BestScore {"));
		// Launching with no prefs given leaves no higher best in place, so the stored best becomes
		// this run's score.
		RunAndDie();
		Assert.Equal("", Play.Text(D + "Titles/Score/text_NewBest"));
		Assert.Equal(Play.Score.score, PlayerPrefs.GetInt("BestScore"));
	}

	[Fact]
	public void WinScreenKeepsTheBestCountsGamesAndGoesBackToTheStart()
	{
		// Winning raises 49 games to 50, which logs the 50-run achievement.
		Run("BestScore", 500, "TotalGamesPlayed", 49);
		Play.Score.win();
		Host.Frames(130);
		Assert.True(Play.Shows(Menus.win));
		Assert.Equal((500, 50), (PlayerPrefs.GetInt("BestScore"), PlayerPrefs.GetInt("TotalGamesPlayed")));
		Assert.Equal(1, Play.Logged("complete50Runs unlocked"));
		Tap("MenusGroup/Win/Buttons/Quit");
		Assert.True(Play.Shows(Menus.start));
	}

	[Fact]
	public void InfoScreenScrollsByItselfOpensItsLinksAndGoesBack()
	{
		ToStart();
		Tap(S + "Buttons/Info");
		float y = Y(I + "Scroll");
		// The info scroll moves up on its own within 60 frames, with no input.
		Host.Frames(60);
		Assert.True(Y(I + "Scroll") > y);
		foreach (string b in new[] { "Privacy", "EULA", "Terms" })
			Tap(I + "Buttons/" + b);
		// All three legal buttons log an open of a URL starting with the same text, so the count
		// is 3.
		Assert.Equal(3, Play.Logged("OpenURL http://www.studio.example/legal/"));
		Tap(I + "Buttons/Quit");
		Assert.True(Play.Shows(Menus.start));
		Tap(S + "Buttons/Info");
		Host.Key(KeyCode.Escape);
		Assert.True(Play.Shows(Menus.start));
	}

	[Fact]
	public void PopUpsCloseAndGiveTheClicksBackOrQuitOrOpenTheStore()
	{
		ToStart();
		// While the quit pop-up is open, it swallows the Info tap and the start screen stays.
		Host.Key(KeyCode.Escape);
		Tap(S + "Buttons/Info");
		Assert.True(Play.Shows(Menus.start));
		Tap(P + "Buttons/Cancel");
		Assert.Null(GameObject.Find("MenusGroup/PopUp"));
		Host.Key(KeyCode.Escape);
		// The first Escape opens the quit pop-up and the second closes it.
		Host.Key(KeyCode.Escape);
		Assert.Null(GameObject.Find("MenusGroup/PopUp"));
		Tap(S + "Buttons/Info");
		Assert.True(Play.Shows(Menus.info));
		Host.Key(KeyCode.Escape);
		Host.Key(KeyCode.Escape);
		// OK on the quit pop-up logs the quit and sets the engine's quit flag.
		Tap(P + "Buttons/OK");
		Assert.True(Play.Logged("Application.Quit") == 1 && Engine.quitRequested);
		Unsold();
		Host.Tap(Play.InitialTap);
		// OK on the sale pop-up opens the store and closes the pop-up.
		Tap(P + "Buttons/OK");
		Assert.True(Play.Shows(Menus.iap));
		Assert.Null(GameObject.Find("MenusGroup/PopUp"));
	}

	[Fact]
	public void SalePopUpTakesTheStartScreensClicksUntilClosed()
	{
		Unsold();
		Host.Tap(Play.InitialTap);
		// Escape closes the sale pop-up without logging `Show pop Up`; the next Escape opens the
		// quit pop-up.
		Host.Key(KeyCode.Escape);
		Assert.Null(GameObject.Find("MenusGroup/PopUp"));
		Assert.Equal(0, Play.Logged("Show pop Up"));
		Host.Key(KeyCode.Escape);
		Assert.Equal("Quit HEX", Play.Text(P + "Titles/header/text"));
	}

	[Fact]
	public void PausedMenuShowsTheScoreAndResumesRestartsOrQuits()
	{
		Run();
		// Builds a paused menu at runtime: a menu under `MenusGroup`, its camera, a score text and
		// three buttons in rows 0, -1 and -2.
		PausedMenu paused = GameScenes.Menu<PausedMenu>(GameObject.Find("MenusGroup").transform, "Paused");
		Transform menu = paused.transform;
		paused.cam = Play.Get<Camera>("MenuCamera");
		GameScenes.Text(menu, "Titles/Score/text");
		paused.buttonTlist = new[] { GameScenes.Button(menu, "Resume", 0, 0), GameScenes.Button(menu, "Restart", 0, -1), GameScenes.Button(menu, "Quit", 0, -2) };
		// One frame lets the new components initialise before the menu is used.
		Host.Frames(1);
		Play.Menus.menuList = Play.Menus.menuList.Append(menu).ToArray();
		Play.Controller.PauseGame();
		// The raw value 7 switches to the menu after it has been appended and the game paused.
		Play.Menus.ChangeMenu((Menus)7);
		Assert.Equal(Play.Score.score + "", Play.Text("Paused/Titles/Score/text"));
		Tap("Paused/Resume");
		// Resume continues from where the player stopped; Restart below resets to z = 0.
		Assert.True(Play.Shows(Menus.hud) && !Play.Controller.gamePaused && Play.Player.position.z > 0);
		Play.Menus.ChangeMenu((Menus)7);
		Tap("Paused/Restart");
		Assert.True(Play.Shows(Menus.hud) && !Play.Controller.gamePaused && Play.Player.position.z == 0);
		Play.Menus.ChangeMenu((Menus)7);
		Tap("Paused/Quit");
		Assert.True(Play.Shows(Menus.start));
		Assert.Equal(0, Play.Logged("Error"));
	}

	[Fact]
	public void UpdateAndReviewPopUpsWrapAndSizeTheirTextAndOpenTheirLinks()
	{
		ToStart();
		Play.Menus.ShowPopUp(true, PopUp.popUpFuntions.update);
		PopUp popUp = Play.Get<PopUp>("MenusGroup/PopUp");
		TextMesh text = Play.Get<TextMesh>(P + "Titles/discription/text");
		popUp.setTextAuto("Get the update now");
		float size = text.characterSize;
		// Longer text makes `setTextAuto` shrink the character size and wrap the text to at least
		// four lines of at most 22 characters.
		popUp.setTextAuto("A new version of the game is out with new zones, a faster track and more checkpoints to run to");
		Assert.True(text.characterSize < size);
		string[] lines = text.text.Split('\n');
		// On failure, the assertion message shows the wrapped text.
		Assert.True(lines.Length >= 4 && lines.All(l => l.Trim().Length <= 22), text.text);
		Tap(P + "Buttons/OK");
		// The update pop-up's OK and the review pop-up's OK each open their own link, and the
		// pop-up then closes.
		Assert.Contains("OpenURL http://www.google.com", Engine.log);
		Play.Menus.ShowPopUp(true, PopUp.popUpFuntions.review);
		Tap(P + "Buttons/OK");
		Assert.Contains("OpenURL http://www.studio.example", Engine.log);
		Assert.Null(GameObject.Find("MenusGroup/PopUp"));
	}
}
