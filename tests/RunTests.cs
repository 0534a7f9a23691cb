/*
 * End-to-end xUnit tests that launch the whole game through Play and Host and play it as a player
 * would, with taps, tilt commands, keys and frames at 60 a second. They then read the player's
 * position, score and HUD texts, saved prefs, gate and patch positions, placed obstacles, playing
 * voices, menus and the log. Most runs remove obstacles or keep only the left-blocking patterns,
 * so where the player goes and whether the run ends is known in advance. The helpers find objects
 * by path; GameObject.Find and FindObjectsOfType skip inactive objects, so removed or parked
 * objects are not counted.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	const string Hud = "MenusGroup/Hud/Titles/";
	static PlayerController Pc => Play.Player.GetComponent<PlayerController>();
	/// <summary>
	/// Deactivating the manager also hides its children from Placed, which uses GameObject.Find.
	/// </summary>
	static void NoObstacles() => GameObject.Find("ObstacleManager").SetActive(false);
	/// <summary>
	/// Matches an active object of that name whose parent is named ObstacleManager.
	/// </summary>
	static bool Placed(string obstacle) => GameObject.Find("ObstacleManager/" + obstacle) != null;
	/// <summary>
	/// Ordered by z, so Last gives the patch farthest down the track.
	/// </summary>
	static Transform[] Patches(string zone) =>
		Object.FindObjectsOfType<PatchReset>().Select(p => p.transform).Where(t => t.name.StartsWith(zone)).OrderBy(t => t.position.z).ToArray();
	/// <summary>
	/// Inactive sources are included, and only those playing the named clip are counted.
	/// </summary>
	static int Voice(string clip) =>
		Play.Get<MusicManager>("MusicManager").GetComponentsInChildren<AudioSource>(true).Count(s => s.isPlaying && s.clip.name == clip);

	/// <summary>
	/// Each collision handler sits one level below its obstacle; only obstacles placed directly
	/// under the manager are kept.
	/// </summary>
	static Transform[] Obstacles() => Object.FindObjectsOfType<CollisionHandler>().Select(c => c.transform.parent)
		.Where(o => o.parent?.name == "ObstacleManager").OrderBy(o => o.position.z).ToArray();

	[Fact]
	public void ARunMovesScoresCurvesAndKeepsPlacingPatchesAndObstacles()
	{
		Play.Launch();
		Play.StartRun();
		Vector4 curve = Shader.GetGlobalVector("_TrOffset");
		Host.Frames(60);
		// One second of running; the score counts z in quarters (the gate for 1098 stands at z =
		// 1098·4 below), so z ≈ 20 gives a score of about 5.
		Assert.InRange(Play.Player.position.z, 18, 22);
		Assert.InRange(Play.Score.score, 4, 5);
		Assert.Equal(Play.Score.score + "", Play.Text(Hud + "Score/text"));
		// The next checkpoint is at 99, and the HUD shows the distance left to it.
		Assert.Equal(99 - Play.Score.score + "", Play.Text(Hud + "NextCp/text"));
		Assert.NotEqual(curve, Shader.GetGlobalVector("_TrOffset"));
		Play.RunTo(40);
		Assert.True(Placed("Block"));
		// By distance 40 (z ≈ 160) obstacles already stand beyond z 220.
		Assert.Contains(Obstacles(), o => o.position.z > 220);
		Play.RunTo(60);
		Assert.Contains(Patches("Zone1Patch"), p => p.position.z > 300);
		Assert.Equal(0, Play.Logged("Error"));
	}

	[Fact]
	public void TiltingMovesThePlayerToTheSideLanes()
	{
		Play.Launch();
		Play.StartRun();
		NoObstacles();
		Host.Command("tilt 1");
		Host.Frames(60);
		Assert.InRange(Play.Player.position.x, 0.99f, 1.01f);
		Host.Command("tilt -1");
		Host.Frames(60);
		Assert.InRange(Play.Player.position.x, -1.01f, -0.99f);
	}

	[Fact]
	public void ACheckpointPassedSavesUnlocksAndMovesTheGateTwoSecondsLater()
	{
		Play.Launch("GameUnlocked", "True");
		Play.StartRun();
		NoObstacles();
		Transform gate = GameObject.Find("PatchesGroup/CheckPoint").transform;
		Play.RunTo(99);
		// Passing 99 saves one checkpoint passed, selects it as the starting one and logs its
		// unlock.
		Assert.Equal(1, PlayerPrefs.GetInt("CpPassed"));
		Assert.Equal(1, PlayerPrefs.GetInt("StoredSelectedCP"));
		Assert.Equal(1, Play.Logged("CheckPoint_1 unlocked"));
		Assert.Equal(299, Play.Score.displayScores);
		Host.Frames(110);
		// 396 = 99·4: 110 frames after the checkpoint the gate is still there, and by 130 frames
		// it has moved to 299·4 = 1196, the next checkpoint.
		Assert.Equal(396, gate.position.z);
		Host.Frames(20);
		Assert.Equal(1196, gate.position.z);
	}

	[Fact]
	public void ALockedGameSavesTheStartingCheckpointOnlyAtZoneTwo()
	{
		Play.Launch();
		Play.StartRun();
		NoObstacles();
		Play.RunTo(99);
		Assert.Equal(1, PlayerPrefs.GetInt("CpPassed"));
		// Without GameUnlocked the starting checkpoint is not saved at 99, only once the run
		// reaches zone two at 999, when it becomes 4.
		Assert.Equal(0, PlayerPrefs.GetInt("StoredSelectedCP"));
		foreach (int cp in new[] { 299, 599, 999 }) Play.RunTo(cp);
		Assert.Equal(4, PlayerPrefs.GetInt("StoredSelectedCP"));
	}

	[Fact]
	public void AfterAZonesEndTheGateStandsAtTheNextCheckpoint()
	{
		Play.Launch();
		Play.StartRun();
		NoObstacles();
		Transform gate = GameObject.Find("PatchesGroup/CheckPoint").transform;
		Play.RunTo(999);
		// By 999 the gate already stands at the next checkpoint, 1098, in z units.
		Assert.Equal(1098 * 4, gate.position.z);
		Play.RunTo(1099);
		Assert.Equal(4, Engine.log.Count(l => l == "CheckPoint")); // the gates at 99, 299, 599 and 1098 were hit
	}

	[Fact]
	public void AtAZonesEndTheNextZonesPatchesAndObstaclesArePlaced()
	{
		// Starting from checkpoint 3 with only left-blocking patterns, no Wall is placed until the
		// run reaches the next zone near 1000.
		Play.Launch("GameUnlocked", "True", "CpPassed", 3, "StoredSelectedCP", 3);
		Play.LeftOnly();
		Play.StartRun();
		Assert.False(Placed("Wall"));
		Play.RunTo(1010);
		Assert.True(Placed("Wall"));
		Assert.Contains(Patches("Zone2Patch"), p => p.position.z > Play.Player.position.z);
		Assert.Equal(0, Play.Logged("Error"));
	}

	[Fact]
	public void ARunFromALaterCheckpointScoresFromThereAndPlacesThatZonesPatterns()
	{
		Play.Launch("CpPassed", 4, "StoredSelectedCP", 4);
		Play.StartRun();
		// From checkpoint 4 the score starts near 1000 and the next checkpoint is 1098.
		Assert.InRange(Play.Score.score, 999, 1001);
		Assert.Equal(1098 - Play.Score.score + "", Play.Text(Hud + "NextCp/text"));
		Assert.True(Placed("Wall"));
		Assert.False(Placed("Block"));
	}

	[Fact]
	public void AFreeLanePassesThePatternAndItsBlockedLaneEndsTheRunWithTheSoundsAndTheDeathScreenTwoSecondsLater()
	{
		Play.Launch();
		Play.LeftOnly();
		Play.StartRun();
		Play.RunTo(90); // no obstacle stands near the gate at 99
		Assert.False(Play.Controller.gameOverFlag);
		// A tilt of -0.5 is enough to reach the left lane, which every remaining pattern blocks.
		Host.Command("tilt -0.5");
		Play.RunTo(200);
		Assert.True(Play.Controller.gameOverFlag && Play.Controller.gamePaused);
		Assert.InRange(Play.Player.position.x, -1.01f, -0.99f);
		Assert.Equal(1, Play.Logged("Collision With Block"));
		// Voice17 is the death sound, Voice20 the game-over one.
		Assert.Equal(1, Voice("Voice17") * Voice("Voice20"));
		// The death screen is still shut after 110 frames and open by 130, about two seconds after
		// the hit.
		Host.Frames(110);
		Assert.False(Play.Shows(Menus.death));
		Host.Frames(20);
		Assert.True(Play.Shows(Menus.death));
	}

	[Fact]
	public void ASecondHitEndsTheRunOnceButARestartedRunEndsAgain()
	{
		Play.Launch();
		Play.LeftOnly();
		Play.StartRun();
		Host.Command("tilt -0.5");
		Play.RunTo(200);
		Play.Score.Death(); // a second obstacle touched in the same frame
		// The second Death call plays no second death sound.
		Assert.Equal(1, Voice("Voice17"));
		Host.Frames(130);
		Host.Tap("MenusGroup/Death/Buttons/Restart/Collider");
		Assert.False(Play.Controller.gameOverFlag);
		Host.Tap(Play.HudTap);
		Play.RunTo(200);
		Host.Frames(130);
		// The run end logs this line once each time, so two runs give two.
		Assert.Equal(2, Play.Logged("Should be android"));
	}

	[Fact]
	public void PassingTheLastCheckpointWinsRunsTheCameraSequenceAndOpensTheWinScreen()
	{
		Play.Launch("GameUnlocked", "True", "CpPassed", 11, "StoredSelectedCP", 11);
		Play.StartRun();
		NoObstacles();
		var flare = Play.Get<LensFlare>("PatchesGroup/WinGate/flare");
		Play.RunTo(2998);
		// The win registers within 20 frames of passing 2998, with the flare still dark.
		Host.Frames(20);
		Assert.True(Play.Controller.gameOverFlag);
		Assert.Equal(1, Play.Logged("WINWINWINWIN"));
		Assert.Equal(0, flare.brightness);
		Host.Frames(130);
		// About two seconds later the flare has reached 30 and the win screen is open.
		Assert.InRange(flare.brightness, 30, 31);
		Assert.True(Play.Shows(Menus.win));
		Assert.Equal(12, PlayerPrefs.GetInt("CpPassed"));
	}

	[Fact]
	public void TheHudTapPausesAndEscapeResumes()
	{
		Play.Launch();
		Play.StartRun();
		NoObstacles();
		Host.Tap(Play.HudTap);
		// The pause stops the player's speed and slows time to a tenth; the player's z must not
		// change over 30 frames.
		Assert.Equal(0, Pc.speedMul);
		Assert.Equal(0.1f, Time.timeScale);
		float z = Play.Player.position.z;
		Host.Frames(30);
		Assert.Equal(z, Play.Player.position.z);
		Host.Key(KeyCode.Escape);
		Assert.Equal(1, Pc.speedMul);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void AReusedPatchHasItsPassedPillarArmedAgain()
	{
		Play.Launch();
		Play.StartRun();
		NoObstacles();
		var seen = new System.Collections.Generic.HashSet<Transform>();
		Transform patch;
		int d = 0;
		// Runs on 50 units at a time until the farthest Zone1 patch is one already seen, that is,
		// a patch that has been moved forward for reuse.
		do Play.RunTo(d += 50); while (seen.Add(patch = Patches("Zone1Patch").Last()));
		var pillar = patch.Find("Pillar");
		Assert.True(pillar.gameObject.activeSelf && pillar.GetComponent<DistanceBasedAnimationTriger>().enabled);
		Assert.True(pillar.GetComponent<Animation>().IsPlaying("idle"));
	}

	[Fact]
	public void ANumberShowsItsValueAndPlaysItsSignsEffectWhenHitAndAMultiplierHasNoEffectToPlay()
	{
		Play.Launch();
		Play.StartRun();
		NoObstacles();
		GameObject Go(string name, GameObject parent) { var g = new GameObject(name); g.transform.parent = parent.transform; return g; }
		// Builds a number obstacle by hand with the child paths SetupUnifiedNumber and
		// CollisionHandler use, placed a given distance ahead of the player.
		Transform Number(string value, ObsticalType type, float ahead)
		{
			var number = new GameObject("Number");
			Go("text", number).AddComponent<TextMesh>();
			Go("positiveCollectionFX", Go("obstacle_anim", Go("Visual", number))).AddComponent<ParticleSystem>();
			var box = Go("Collider", number);
			box.AddComponent<BoxCollider>();
			var handler = box.AddComponent<CollisionHandler>();
			handler.obsticalType = type;
			handler.brakeAnimList = new Animation[1];
			number.AddComponent<SetupUnifiedNumber>().init(value);
			number.transform.position = Play.Player.position + new Vector3(0, 0, ahead);
			return number.transform;
		}
		// Placed 5 and 10 units ahead, both are reached well within the 45 frames below.
		Transform plus = Number("+1", ObsticalType.Add, 5), times = Number("x2", ObsticalType.Multiplay, 10);
		Assert.Equal("+1", plus.Find("text").GetComponent<TextMesh>().text);
		Host.Frames(45);
		Assert.Equal(2, Play.Logged("Collision With Number"));
		bool Fx(Transform number) => number.Find("Visual/obstacle_anim/positiveCollectionFX").GetComponent<ParticleSystem>().isPlaying;
		// The add number plays its collection effect; the multiplier's stays off.
		Assert.True(Fx(plus) && !Fx(times));
		Assert.Equal(0, Play.Logged("Error"));
	}

	[Fact]
	public void AnObstaclePlaysItsClipOnlyOnceThePlayerIsWithinItsClipsDistance()
	{
		Play.Launch();
		Play.StartRun();
		Transform block = Obstacles().First(o => o.position.z > Play.Player.position.z);
		var clip = block.GetComponent<Animation>();
		// While the obstacle is more than 41 units ahead, its make clip must not play.
		while (block.position.z - Play.Player.position.z > 41) { Assert.False(clip.IsPlaying("make")); Host.Frames(1); }
		Host.Frames(5); // a "make" clip starts 25 + 15 units ahead
		Assert.True(clip.IsPlaying("make"));
	}
}
