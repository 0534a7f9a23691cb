/*
 * Tests the store, ads, achievements, leaderboards and analytics by driving the menus and by
 * raising the billing listener's events directly, as Google Play billing would. Results are read
 * from the busy panel's text, `PlayerPrefs`, `Engine` log counts and the static collections on
 * `GooglePlayServicesBinding`, which the tests clear because they outlive a launch. `Msg` reads
 * the store menu's own private message list, so the expected texts follow that list. The store
 * answers one frame after it opens, and the busy panel closes about 181 frames after a result.
 */
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using UnityEngine;
using Xunit;
using M = IapMenu.MassageList;
using L = GoogleInAppBillingListener;

public class ServiceTests
{
	const string Iap = "MenusGroup/Iap/", St = "MenusGroup/Start/", De = "MenusGroup/Death/Buttons/";

	/// <summary>
	/// Reads the private `storeMsgList` through reflection and indexes it by the enum value; a
	/// renamed field makes `GetField` return null and the call throw.
	/// </summary>
	static string Msg(M m) => ((string[])typeof(IapMenu).GetField("storeMsgList", BindingFlags.NonPublic | BindingFlags.Instance)
		.GetValue(Play.Get<IapMenu>("MenusGroup/Iap")))[(int)m];
	static string Busy => Play.Text(Iap + "Busy/Massage/text");
	static bool Open(string path) => GameObject.Find(path) != null;
	/// <summary>
	/// The one frame lets the store's connection result arrive.
	/// </summary>
	static void Store() { Host.Tap(Play.InitialTap); Host.Tap(St + "Buttons/Upgrade/Collider"); Host.Frames(1); }
	/// <summary>
	/// Sending pause before the store opens leaves it unable to connect.
	/// </summary>
	static void Pause(bool p) => GameObject.Find("Controller").SendMessage("OnApplicationPause", p);
	/// <summary>
	/// Raises a purchase success for sku `unlock`, without any Buy tap.
	/// </summary>
	static void Bought() => L.googleOnPurchasedSuccessEvent(new L.GooglePurchasedData { sku = "unlock" });
	/// <summary>
	/// Prefs survive the relaunch; only the log starts empty.
	/// </summary>
	static void Relaunch() { Engine.log.Clear(); Host.Launch(); }
	static void Die() { Play.Score.Death(); Host.Frames(130); }
	static void Run() { GameObject.Find("ObstacleManager").SetActive(false); Play.StartRun(); }
	/// <summary>
	/// Each death is followed by Restart, so `Deaths(4)` and then `Die()` makes the fifth death.
	/// </summary>
	static void Deaths(int n) { for (int i = 0; i < n; i++) { Die(); Host.Tap(De + "Restart/Collider"); } }

	[Fact]
	public void StoreConnectsShowsThePriceThenClosesTheBusyPanel()
	{
		Play.Launch();
		Host.Tap(Play.InitialTap);
		Host.Tap(St + "Buttons/Upgrade/Collider");
		// `Connecting` shows at once; a frame later come the price and the success message.
		Assert.Equal(Msg(M.Connecting), Busy);
		Host.Frames(1);
		Assert.Equal("$2.99", Play.Text(Iap + "Titles/Price/text"));
		Assert.Equal(Msg(M.ConnectedSuccessfully), Busy);
		Host.Frames(181);
		Assert.False(Open(Iap + "Busy"));
		Assert.Equal(0, Play.Logged("Error"));
	}

	[Fact]
	public void UnboundStoreCouldNotConnectAndItsCancelComesAfterThreeSeconds()
	{
		Play.Launch();
		Pause(true);
		Store();
		Assert.Equal(Msg(M.CouldNotConnect), Busy);
		GameObject cancel = Play.Get<Transform>(Iap + "Busy").Find("Buttons/Quit").gameObject;
		// The busy panel's cancel stays hidden at 170 frames and appears by 180.
		Host.Frames(170);
		Assert.False(cancel.activeSelf);
		Host.Frames(10);
		Assert.True(cancel.activeSelf);
	}

	[Fact]
	public void BuyAnsweredUnpaidSaysFailedAndKeepsTheGameLocked()
	{
		Play.Launch();
		Store();
		Host.Frames(181);
		Host.Tap(Iap + "Buttons/Buy/Collider");
		Host.Frames(1);
		// The test Buy is answered within a frame as a failure, and the game stays locked.
		Assert.Equal(Msg(M.PurchaseFailed), Busy);
		Assert.False(Play.Controller.GameUnlocked);
		Assert.Equal("False", PlayerPrefs.GetString("GameUnlocked"));
	}

	[Fact]
	public void RestoreWithNothingOwnedSaysFailed()
	{
		Play.Launch();
		Store();
		Host.Frames(181);
		Host.Tap(Iap + "Buttons/Restore/Collider");
		Host.Frames(1);
		Assert.Equal(Msg(M.RestoreFailed), Busy);
	}

	[Fact]
	public void BusyCancelClosesThePanelAndBackOrEscapeReturnToStart()
	{
		Play.Launch();
		Store();
		Host.Frames(181);
		Host.Tap(Iap + "Buttons/Buy/Collider");
		Host.Tap(Iap + "Busy/Buttons/Quit/Collider");
		// Cancel moves the busy panel aside to x = 20 rather than removing it.
		Assert.Equal(20, Play.Get<Transform>(Iap + "Busy").localPosition.x);
		Host.Tap(Iap + "Buttons/Quit/Collider");
		Assert.True(Play.Shows(Menus.start) && !Play.Shows(Menus.iap));
		Host.Tap(St + "Buttons/Upgrade/Collider");
		Host.Key(KeyCode.Escape);
		Assert.True(Play.Shows(Menus.start) && !Play.Shows(Menus.iap));
	}

	[Fact]
	public void PurchaseSuccessUnlocksForGoodGrantsUpgradeAndGoesBack()
	{
		Play.Launch();
		Store();
		Bought();
		Assert.Equal(Msg(M.PurchaseSuccessful), Busy);
		Assert.Equal("True", PlayerPrefs.GetString("GameUnlocked"));
		Assert.Equal(1, Play.Logged("upgrade unlocked"));
		Host.Frames(181);
		Assert.True(Play.Shows(Menus.start));
		// Unlocking moves the Upgrade button to (20, -50, 0).
		Assert.Equal(new Vector3(20, -50, 0), Play.Get<Transform>(St + "Buttons/Upgrade").localPosition);
		Assert.Equal(0, Play.Logged("Error"));
		Relaunch();
		// After a relaunch, the unlock is read back from prefs.
		Assert.True(Play.Controller.GameUnlocked);
	}

	[Fact]
	public void UnlockedGameOpensEveryReachedCheckpointHidesUpgradeAndShowsNoAd()
	{
		Play.Launch("GameUnlocked", "True", "CpPassed", 6);
		Host.Tap(Play.InitialTap);
		// CP3 is accepted but CP7 lies past the six passed, so the stored choice stays 3.
		Host.Tap(St + "Scroll/Map/Visual/CP3/Collider");
		Host.Tap(St + "Scroll/Map/Visual/CP7/Collider");
		Assert.Equal(3, PlayerPrefs.GetInt("StoredSelectedCP"));
		Assert.True(Play.Shows(Menus.start));
		Run();
		Deaths(4);
		Die();
		Assert.Equal(-50, Play.Get<Transform>(De + "Upgrade").localPosition.y);
		// Five deaths while unlocked show no interstitial.
		Assert.Equal(0, Play.Logged("showed interstitial"));
		Assert.Equal(0, Play.Logged("Error"));
	}

	[Fact]
	public void AchievementFlagsAreKeptPerPlayerReachTheServiceOnceAndAreReadBack()
	{
		GooglePlayServicesBinding.unlockedAchievements.Clear();
		Play.Launch();
		// Flags are stored per player under `LocalPlayerAchDoneList[i]`; the `Default` prefix is
		// not written.
		Assert.Equal("False", PlayerPrefs.GetString("LocalPlayerAchDoneList[13]"));
		Assert.False(PlayerPrefs.HasKey("DefaultAchDoneList[0]"));
		Store();
		Bought();
		// A second purchase neither logs the unlock again nor reaches the service twice.
		Bought();
		Assert.Equal(1, Play.Logged("upgrade unlocked"));
		Assert.Single(GooglePlayServicesBinding.unlockedAchievements);
		Relaunch();
		Store();
		// After the relaunch, the flag is read back, so buying again logs nothing.
		Bought();
		Assert.Equal(0, Play.Logged("upgrade unlocked"));
	}

	[Fact]
	public void NewBestGoesToTheLeaderboardAndTheMenusShowTheServices()
	{
		GooglePlayServicesBinding.bestScores.Clear();
		Play.Launch("BestScore", 10);
		Run();
		Play.RunTo(150);
		Die();
		// A score above 10 is sent under `LEADERBOARD_ID`.
		Assert.Equal(Play.Score.score, GooglePlayServicesBinding.bestScores["LEADERBOARD_ID"]);
		Host.Tap(De + "Leader/Collider");
		Host.Tap(De + "Quit/Collider");
		foreach (string b in new[] { "Achievements", "Leaderboards", "SignOut" })
			Host.Tap(St + "Buttons/Achivements/Visual/" + b + "/Collider");
		Assert.Equal(1, Play.Logged("Achievements: "));
		// One leaderboard open from the death screen and one from the start menu makes 2.
		Assert.Equal(2, Play.Logged("Leaderboards: "));
		Assert.False(AchScript.IsSignedIn());
		// Sign-out holds until the achievements button is tapped again.
		Host.Tap(St + "Buttons/Achivements/Collider");
		Assert.True(AchScript.IsSignedIn());
	}

	[Fact]
	public void EveryFifthLockedDeathShowsTheCachedAdAndRestartCachesTheNext()
	{
		Play.Launch();
		Run();
		Deaths(4);
		// The first four deaths show no ad; the fifth shows the cached one, which then closes.
		Assert.Equal(0, Play.Logged("showed interstitial"));
		Die();
		Assert.Equal(1, Play.Logged("Chartboost showed interstitial at Game Over"));
		Assert.Equal(1, Play.Logged("Ad Closed"));
		Assert.False(Chartboost.hasInterstitial(CBLocation.GameOver));
		Host.Tap(De + "Restart/Collider");
		// Restart caches the next interstitial.
		Assert.True(Chartboost.hasInterstitial(CBLocation.GameOver) && Play.Shows(Menus.hud));
	}

	[Fact]
	public void AnalyticsLogsTheSessionItsEventsAndTheirParameters()
	{
		Play.Launch("BestScore", 10);
		Play.LeftOnly();
		Play.StartRun();
		Play.RunTo(150);
		Host.Command("tilt -0.5");
		Play.RunTo(200);
		Host.Frames(130);
		Assert.Equal(1, Play.Logged("Flurry logEvent Collision With Block {} timed=False"));
		Assert.Equal(1, Play.Logged("Flurry logEvent BestScore {Session Count=200} timed=False"));
		Host.Tap(De + "Restart/Collider");
		Die();
		Host.Tap(De + "Upgrade/Collider");
		// Each of these is logged once for one launch, and opening the store from the death screen
		// logs `InAppMenuOpen`.
		foreach (string e in new[] { "Flurry startSession", "GameLaunched {}", "InAppMenuOpen {}" })
			Assert.Equal(1, Play.Logged(e));
		// Two finished runs give two `GamesPlayed` events.
		Assert.Equal(2, Play.Logged("Flurry logEvent GamesPlayed {} timed=False"));
		Assert.Equal(0, Play.Logged("Error"));
		Relaunch();
		// The relaunch reports the previous session's two games.
		Assert.Equal(1, Play.Logged("Flurry logEvent GamesPlayedPerSession {Session Count=2} timed=False"));
	}

	[Fact]
	public void EarlyBuyDoesNothing()
	{
		Play.Launch();
		Pause(true);
		Host.Tap(Play.InitialTap);
		Host.Tap(St + "Buttons/Upgrade/Collider");
		// With the store unconnected, Buy opens nothing, both before and after the wait.
		Host.Tap(Iap + "Buttons/Buy/Collider");
		Host.Frames(181);
		Host.Tap(Iap + "Buttons/Buy/Collider");
		Assert.Equal(0, Play.Logged("OnPurchase"));
		Assert.False(Open(Iap + "Busy"));
		Assert.Equal(0, Play.Logged("Error"));
	}

	[Fact]
	public void OwnedAnswersUnlockButEmptyPurchaseDataDoesNot()
	{
		Play.Launch();
		Store();
		// Purchase data without a sku does not unlock.
		L.googleOnPurchasedSuccessEvent(new L.GooglePurchasedData());
		Assert.False(Play.Controller.GameUnlocked);
		// A failure event whose first argument is true, with code 7, does unlock.
		L.googleOnPurchasedFailedEvent(true, 7);
		Assert.True(Play.Controller.GameUnlocked);
		Play.Launch();
		Store();
		// A purchased-items query listing `unlock` counts as a restore.
		L.onQueryingForPurchasedItemsSuccessEvent(new L.GooglePurchasedData { sku = "unlock" });
		Assert.Equal(Msg(M.RestoreSuccessful), Busy);
		Assert.Equal("True", PlayerPrefs.GetString("GameUnlocked"));
	}
}
