using System.Linq;
using Privador;
using Privador.UI;
using PrivadorPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The screens around the battle: version check, loading, pause, game over, respawn, menu store,
/// leaderboards, log viewer, scenery and saved values.</summary>
public class ScreenTests : Play, System.IDisposable
{
	// The checker keeps the server's versions in statics until its scene is left (OnDisable): leave it.
	public void Dispose()
	{
		// xUnit disposes each test class instance after its fact, so no checker from one fact is
		// still in the scene when the next one launches.
		foreach (BundleVersionChecker c in Object.FindObjectsOfType<BundleVersionChecker>()) Object.Destroy(c.gameObject);
	}

	/// <summary>
	/// Versions go in unquoted as JSON numbers and the blocked list as one comma-separated string;
	/// Versions(1, "2.5", "1.0", "1.5") gives
	/// {"build":{"android":{"updateCheck":1,"curVersion":2.5,"forceUpdateVersion":1.0,"blockedVersions":"1.5"}}}.
	/// </summary>
	static string Versions(int check, string cur, string force, string blocked)
	{
		return "{\"build\":{\"android\":{\"updateCheck\":" + check + ",\"curVersion\":" + cur + ",\"forceUpdateVersion\":" + force
			+ ",\"blockedVersions\":\"" + blocked + "\"}}}";
	}

	/// <summary>Launches the main menu against a version server answering that body (none when null) and
	/// waits for the check to end or the box to show; returns the box.</summary>
	static GameObject Launch(string body, int status = 200)
	{
		// Cleared first so the wait below cannot pass on a true left by an earlier launch.
		BundleVersionChecker.IsVersionCheckDone = false;
		// When no level is loaded yet, Scenes.Register runs before the first LoadLevel.
		if (Application.loadedLevel < 0) Scenes.Register("");
		Application.LoadLevel(Scenes.Menu);
		// A null body gives no server; using accepts a null resource, and the server is disposed
		// once the box is returned.
		using (Server s = body == null ? null : new Server(body, status))
		{
			// With no server the link is a localhost address that nothing answers, which the
			// missing-server case relies on.
			Find<BundleVersionChecker>().VERSION_CONTROL_LINK = s == null ? "http://localhost:1/none.json" : s.Url;
			GameObject box = Named("NewVersionInfo");
			// The wait ends either way: done means nothing is to be shown, an active box means the
			// check stopped to ask; the half second after it lets the box's buttons settle.
			WaitUntil(() => BundleVersionChecker.IsVersionCheckDone || box.activeSelf, 15, "the version check");
			Wait(0.5f);
			return box;
		}
	}

	/// <summary>
	/// activeInHierarchy, so an active object under an inactive parent counts as hidden.
	/// </summary>
	static bool Shown(string name) { return Named(name).activeInHierarchy; }

	static string TextOf(string path, GameObject under) { return under.transform.FindChild(path).GetComponent<Text>().text; }

	/// <summary>
	/// Folds an angle into -180 up to 180: 359.5 gives (359.5 + 540) % 360 - 180 = -0.5, and -10
	/// stays -10.
	/// </summary>
	static float Angle(float a) { return (a % 360 + 540) % 360 - 180; }

	/// <summary>An enemy's arrow (DamageMaker) at the player's chest; it strikes on the next frame.</summary>
	static void Arrow()
	{
		// The arrow is the bullet prefab of the Archer enemy loaded from Resources, so it hits as
		// an enemy's shot.
		GameObject arrow = ((GameObject)Resources.Load("AI/Archer")).GetComponent<EnemyAI>().combatProps.bulletPrefab;
		// One unit above the player's position, at chest height.
		Object.Instantiate(arrow, Player().transform.position + Vector3.up, Quaternion.identity);
	}

	/// <summary>The enemies' arrows strike the player's chest until health is gone; then the death clip
	/// ends in the game over screen.</summary>
	static void Die()
	{
		PlayerHealth health = Player().GetComponent<PlayerHealth>();
		WaitUntil(() =>
		{
			// The condition is polled each step, so a new arrow flies every poll while the player
			// lives, for at most five seconds.
			if (!health.IsDead()) Arrow();
			return health.IsDead();
		}, 5, "the player's death");
		WaitUntil(() => Shown("GameOver"), 3, "the game over screen");
		Wait(0.5f);
	}

	// ---------------------------------------------------------------- 1. version check

	[Fact]
	public void LaunchCountsAndOffersTheUpdateWhichSkipMarksDone()
	{
		// Set against the other facts' cases, the running build sits above 1.0 and 2.5 is newer,
		// so the update is offered but optional.
		GameObject box = Launch(Versions(1, "2.5", "1.0", "1.5"));
		// Prefs start empty in each fact, so the first launch counts 1 and the second below counts
		// 2.
		Assert.Equal(1, PlayerPrefs.GetInt("NoOfTimesGameLaunched"));
		Assert.True(box.activeSelf);
		Assert.True(Shown("SKIP") && Shown("DOWNLOAD") && !Shown("DOWNLOAD_ONLY"));
		// The check stays undone while the box waits; only SKIP marks it done.
		Assert.False(BundleVersionChecker.IsVersionCheckDone);
		Click("DOWNLOAD");
		// Single also asserts that DOWNLOAD opened exactly one URL.
		Assert.Equal(NewVersionInfo.ANDROID_STORE_LINK, Engine.OpenedURLs.Single());
		Click("SKIP");
		Assert.False(box.activeSelf);
		Assert.True(BundleVersionChecker.IsVersionCheckDone);

		// On a device whose locale writes 2,5 the versions are still read with a dot.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// de-DE writes the decimal separator as a comma, so a culture-dependent parse of 2.5 would
		// misread the server's versions.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try { Assert.True(Launch(Versions(1, "2.5", "1.0", "1.5")).activeSelf); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		Assert.Equal(2, PlayerPrefs.GetInt("NoOfTimesGameLaunched"));
	}

	[Fact]
	public void BlockedVersionWinsAndLeavesNoWayOnWhileForcedUpdateOffersOnlyDownload()
	{
		// The running build is in the blocked list, which outranks the forced update and leaves
		// the box with no button at all.
		GameObject box = Launch(Versions(1, "3", "2.5", "1.5,2.0"));
		Assert.True(box.activeSelf);
		Assert.Equal("UPDATE REQUIRED.", TextOf("Text", box));
		Assert.False(Shown("SKIP") || Shown("DOWNLOAD") || Shown("DOWNLOAD_ONLY"));
		// A second's wait shows the check never completes, holding the menu at the box.
		Wait(1);
		Assert.False(BundleVersionChecker.IsVersionCheckDone);

		// Not blocked now but below forceUpdateVersion 2.5, so only the download remains.
		box = Launch(Versions(1, "3", "2.5", "1.5"));
		Assert.True(box.activeSelf);
		Assert.True(Shown("DOWNLOAD_ONLY") && !Shown("SKIP") && !Shown("DOWNLOAD"));
		Click("DOWNLOAD_ONLY");
		Assert.Equal(NewVersionInfo.ANDROID_STORE_LINK, Engine.OpenedURLs.Single());
		Assert.False(BundleVersionChecker.IsVersionCheckDone);
	}

	[Fact]
	public void NothingShowsAndTheCheckIsDoneWhenCurrentOffOnServerFailingOrMissing()
	{
		// Cases in order: server version equal to the build, updateCheck 0, HTTP 404, no server,
		// empty blocked list, a body that is not JSON, and JSON lacking the build block.
		foreach (GameObject box in new[] { Launch(Versions(1, "2.0", "1.0", "1.5")), Launch(Versions(0, "3", "2.5", "2.0")),
			Launch(Versions(1, "3", "2.5", "1.5"), 404), Launch(null), Launch(Versions(1, "2.0", "1.0", "")), Launch("not json"), Launch("{\"other\":1}") })
		{
			Assert.True(BundleVersionChecker.IsVersionCheckDone);
			Assert.False(box.activeSelf);
		}
	}

	// ---------------------------------------------------------------- 2. loading screen

	[Fact]
	public void LoadingScreenTurnsAndLoadsTheMenuForZeroAndTheBattleForOne()
	{
		Scenes.Register("");
		Application.LoadLevel(Scenes.Loading);
		Transform wheel = Named("Wheel").transform, light = Named("Light").transform;
		// One frame is enough for the loading scene to swap in the next level; with LevelToLoad
		// unset the choice is the menu.
		Engine.Step(Program.FrameTime);
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);
		// In that frame the wheel turned by -0.5 and the light by +0.5 degrees; Angle makes 359.5
		// read as -0.5, compared to two decimals.
		Assert.Equal(-0.5f, Angle(wheel.eulerAngles.z), 2);
		Assert.Equal(0.5f, Angle(light.eulerAngles.z), 2);

		// A saved 1 picks the battle instead.
		SingleTon<SaveManager>.Instance.SetInt("LevelToLoad", 1);
		Application.LoadLevel(Scenes.Loading);
		Engine.Step(Program.FrameTime);
		Assert.Equal(Scenes.Battle, Application.loadedLevelName);
	}

	// ---------------------------------------------------------------- 13. pause menu

	[Fact]
	public void PauseHoldsTheWaveResumeGoesOnRestartReloads()
	{
		Start();
		Click("Pause");
		Assert.True(Shown("PauseScreen"));
		Assert.Equal(GameManager.GameState.Paused, GameManager.Instance.gameState);
		// Four seconds paused bring no enemy, while four seconds after Resume bring at least one.
		Wait(4);
		Assert.Empty(Enemies());
		Click("Resume");
		Assert.False(Shown("PauseScreen"));
		Assert.Equal(GameManager.GameState.InGame, GameManager.Instance.gameState);
		Wait(4);
		Assert.NotEmpty(Enemies());

		LevelManager old = Find<LevelManager>();
		Click("Pause");
		Click("Restart");
		// Unity's bool conversion is false for a destroyed object, so Restart reloaded the scene
		// and dropped the old LevelManager.
		Assert.False(old);
		Assert.Equal(Scenes.Battle, Application.loadedLevelName);
		Assert.False(Shown("PauseScreen"));
		Assert.Empty(Enemies());
		Assert.Equal(GameManager.GameState.InGame, GameManager.Instance.gameState);
	}

	[Fact]
	public void MainMenuAsksNoClosesYesLoadsTheMenuThroughTheLoadingScreenWithAnAd()
	{
		Start();
		Click("Pause");
		Click("MainMenu");
		Assert.True(Shown("ConfirmationMsg"));
		Click("No");
		Assert.False(Shown("ConfirmationMsg"));
		Assert.True(Shown("PauseScreen"));
		Assert.Equal(Scenes.Battle, Application.loadedLevelName);

		// The interstitial count is taken before Yes so exactly one request can be checked.
		int ads = PrivadorAds.GetInstance().InterstitialRequests;
		Click("MainMenu");
		Assert.True(Engine.Click("Yes"));
		Assert.Equal(Scenes.Loading, Application.loadedLevelName);
		// Yes saves 0, the same value the loading screen turns into the menu.
		Assert.Equal(0, PlayerPrefs.GetInt("LevelToLoad", -1));
		Assert.Equal(ads + 1, PrivadorAds.GetInstance().InterstitialRequests);
		Engine.Step(Program.FrameTime);
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);
	}

	// ---------------------------------------------------------------- 14. death and game over

	[Fact]
	public void DeathAfterADuelShowsGameOverWithKillsAndCoins()
	{
		// Starting from 20 saved coins, the later check of at least 25 means the won duel adds at
		// least 5.
		PlayerPrefs.SetInt(Prefs.totalCoins, 20);
		Start();
		Wait(3);
		Tap(Enemies()[0]); // a shot first, as in play: the player's first input finds the bow, which the sword hides
		Wait(1);
		Do("key R");
		// Each poll clicks the quick-time button, if present, until the duel counts a kill, for at
		// most twenty seconds.
		WaitUntil(() => { Engine.Click("QTButton(Clone)"); return LevelManager.Instance.NoOfKills > 0; }, 20, "the duel won");
		Die();
		GameObject over = Named("GameOver");
		Assert.Equal("1", TextOf("NumberOfKills/Count", over));
		Assert.Equal(LevelManager.Instance.NoOfCoins.ToString(), TextOf("Coins/Count", over));
		Assert.True(LevelManager.Instance.NoOfCoins >= 25);
		Assert.Equal(GameManager.GameState.EndGame, GameManager.Instance.gameState);
	}

	[Fact]
	public void GameOverSharesOnFacebookOpensTwitterAndRestarts()
	{
		Start();
		Wait(1);
		Die();
		PrivadorFb fb = PrivadorFb.GetInstance();
		int invites = fb.FriendRequests;
		Click("Facebook");
		Assert.True(Shown("FbShareScreen"));
		Click("Share");
		// No enemy was killed in this fact, so the shared text reports 0.
		Assert.Contains("I just killed 0 enemies", fb.LastShare);
		Click("Invite");
		Assert.Equal(invites + 1, fb.FriendRequests);
		Click("Back");
		Assert.False(Shown("FbShareScreen"));
		Assert.True(Shown("GameOver"));

		Click("Twitter");
		// Single also asserts that Twitter was the only URL opened.
		Assert.Contains("action=twitter", Engine.OpenedURLs.Single());

		Click("Restart");
		Assert.False(Shown("GameOver"));
		Assert.Equal(100, Player().GetComponent<PlayerHealth>().Health);
		Assert.Equal(GameManager.GameState.InGame, GameManager.Instance.gameState);
	}

	// ---------------------------------------------------------------- 15. respawn

	[Fact]
	public void ReviveCostsFiftyCoinsAndIsOfferedOnce()
	{
		// 60 coins pay the 50 for the revive, leaving the 10 checked below.
		PlayerPrefs.SetInt(Prefs.totalCoins, 60);
		Start();
		Wait(1);
		Die();
		Click("Respawn");
		Assert.True(Shown("RespawnScreen"));
		Click("ReviveByCoins");
		PlayerHealth health = Player().GetComponent<PlayerHealth>();
		Assert.Equal(100, health.Health);
		Assert.Equal(10, PlayerPrefs.GetInt(Prefs.totalCoins));
		Assert.False(Shown("GameOver"));
		Assert.Equal(GameManager.GameState.InGame, GameManager.Instance.gameState);
		// A revive outside a duel returns the player to Idle.
		Assert.Equal(Player_States.Idle, (Player_States)Player().GetCurrentState());

		Wait(1);
		Die();
		// On the second death the Respawn button stays hidden: the revive is offered once.
		Assert.False(Shown("Respawn"));
	}

	[Fact]
	public void AHitAfterDeathInADuelLeavesTheDuelForTheRevive()
	{
		PlayerPrefs.SetInt(Prefs.totalCoins, 60);
		Start();
		Wait(3);
		Tap(Enemies()[0]);
		Wait(1);
		Do("key R");
		WaitUntil(() => (Player_States)Player().GetCurrentState() == Player_States.SwordCombat, 3, "the duel");
		Die();
		// This arrow lands after death; the revive must still bring the player back into the
		// duel's SwordCombat state.
		Arrow();
		Wait(0.1f);
		Click("Respawn");
		Click("ReviveByCoins");
		Assert.Equal(Player_States.SwordCombat, (Player_States)Player().GetCurrentState());
	}

	[Fact]
	public void TooFewCoinsShowTheNotEnoughPopupAndTheVideoAdGrantsNothing()
	{
		// 40 coins fall short of the 50 a revive costs.
		PlayerPrefs.SetInt(Prefs.totalCoins, 40);
		Start();
		Wait(1);
		Die();
		Click("Respawn");
		Click("ReviveByCoins");
		Assert.True(Shown("PopUp"));
		// Back is hidden while the popup is up and returns once OK closes it.
		Assert.False(Named("RespawnScreen").transform.FindChild("Back").gameObject.activeSelf);
		Click("OK");
		Assert.False(Shown("PopUp"));
		Assert.True(Named("RespawnScreen").transform.FindChild("Back").gameObject.activeSelf);

		Click("WatchAd");
		// The video ad is requested once, yet a second later the player is still dead and the
		// coins untouched.
		Assert.Equal(1, SingleTon<PrivadorVideoAds>.Instance.VideoAdRequests);
		Wait(1);
		Assert.True(Player().GetComponent<PlayerHealth>().IsDead());
		Assert.True(Shown("GameOver"));
		Assert.Equal(40, PlayerPrefs.GetInt(Prefs.totalCoins));
	}

	// ---------------------------------------------------------------- 17. main-menu store

	[Fact]
	public void MenuStoreSellsPowerUpsForFiftyCoinsUntilInsufficientCoinsPopsUp()
	{
		// Two power-ups at 50 each leave 120 - 100 = 20, too few for the third.
		PlayerPrefs.SetInt(Prefs.totalCoins, 120);
		Start(Scenes.Menu);
		GameObject store = Named("StoreScreen");
		Click("CannonBall");
		Click("Shield");
		Assert.Equal(1, PlayerPrefs.GetInt(Prefs.cannonCount));
		Assert.Equal(1, PlayerPrefs.GetInt(Prefs.shieldCount));
		Assert.Equal("1", TextOf("BG/CannonBallBg/CannonBallImg/Text", store));
		Assert.Equal("20", TextOf("BG/TotalCoins/Text", store));

		Click("Arrows");
		Assert.Equal(0, PlayerPrefs.GetInt(Prefs.arrowsCount));
		Assert.Equal(20, PlayerPrefs.GetInt(Prefs.totalCoins));
		GameObject popup = Named("PopUp(Clone)");
		Assert.Equal("Insufficient Coins", TextOf("Message", popup));
		Assert.True(Shown("POP_UP_CLOSE") && !Shown("POP_UP_YES") && !Shown("POP_UP_NO"));
		Click("POP_UP_CLOSE");
		// The popup was destroyed, and a destroyed object compares as false.
		Assert.False(popup);

		// The battle's HUD reads the same saved counts the store wrote.
		Application.LoadLevel(Scenes.Battle);
		Wait(0.1f);
		Assert.Equal("1", Named("CannonBall").GetComponentInChildren<Text>().text);
		Assert.Equal("20", Named("HUD").transform.FindChild("Coins/Text").GetComponent<Text>().text);
	}

	[Fact]
	public void CoinsFlipsToCoinPacksBoughtUnpaidWhileConfirmBuyCreditsEachPack()
	{
		Start(Scenes.Menu);
		GameObject store = Named("StoreScreen");
		Click("Coins");
		// 0.6 seconds lets the store flip its labels to the coin packs.
		Wait(0.6f);
		Assert.Equal("Get 250 Coins", TextOf("BG/CannonBallBg/Text", store));
		Assert.Equal("$4.99", TextOf("BG/BrigadeBg/Brigade/50Coins", store));
		Assert.Equal("Utilities", TextOf("BG/Coins/Text", store));
		Click("CannonBall");
		// Buying a pack only records the purchase; no coins arrive until ConfirmBuy.
		Assert.Equal(Scenes.CoinPacks[0], PrivadorStore.GetInstance().Purchases.Last());
		Click("Brigade");
		Assert.Equal(Scenes.CoinPacks[3], PrivadorStore.GetInstance().Purchases.Last());
		Wait(1);
		Assert.Equal(0, PlayerPrefs.GetInt(Prefs.totalCoins));
		Assert.Equal(0, PlayerPrefs.GetInt(Prefs.cannonCount));
		Assert.Null(Named("PopUp(Clone)"));

		StoreScreen screen = Find<StoreScreen>();
		// Credits add up: 250, then 800, 1700 and 3350 after the four packs.
		int[] credit = { 250, 550, 900, 1650 };
		for (int i = 0, total = 0; i < 4; i++)
		{
			screen.ConfirmBuy(Scenes.CoinPacks[i]);
			Assert.Equal(total += credit[i], PlayerPrefs.GetInt(Prefs.totalCoins));
		}
		// An unknown id credits nothing, leaving 3350.
		screen.ConfirmBuy("unknown");
		Assert.Equal(3350, PlayerPrefs.GetInt(Prefs.totalCoins));

		Click("Coins");
		Wait(0.6f);
		Assert.Equal("CANNON BALLS", TextOf("BG/CannonBallBg/Text", store));
		Assert.Equal("Store", TextOf("BG/Coins/Text", store));
	}

	// ---------------------------------------------------------------- 19. leaderboards

	[Fact]
	public void EachWavePostsTheCoinTotalAndSignInAndBoardGoThroughTheService()
	{
		PlayerPrefs.SetInt(Prefs.totalCoins, 70);
		Start();
		// Starting the battle's first wave posts the saved coin total.
		Assert.True(Logged("Social.ReportScore: score 70"));
		LBManager lb = SingleTon<LBManager>.Instance;
		lb.Activate();
		Assert.True(Logged("PlayGamesPlatform.Activate"));
		// Sign-in fails here, so the manager stays not activated, yet the board UI is still
		// requested.
		Assert.True(Logged("Login failed"));
		Assert.False(lb.m_isActivated);
		lb.ShowLeaderBoards();
		Assert.True(Logged("Social.ShowLeaderboardUI"));

		Click("Pause");
		Click("Restart");
		Assert.Same(lb, SingleTon<LBManager>.Instance);
		// The singleton outlives the reload and the restarted wave posts again, two reports in
		// all.
		Assert.Equal(2, Engine.Logged.Count(l => l.Contains("Social.ReportScore: score 70")));
	}

	// ---------------------------------------------------------------- 22. log viewer

	[Fact]
	public void LogViewerDrawsTheLoggedMessages()
	{
		Start();
		Click("Pause");
		// The log viewer's drawn text holds the message logged by the pause click.
		Assert.Contains("Pause Button Clicked", Find<Reporter>().Drawn);
	}

	// ---------------------------------------------------------------- 23. scenery

	[Fact]
	public void FlagTurnsAndWaterTextureScrolls()
	{
		Start();
		Transform flag = Named("Flag").transform;
		Material water = Find<Waves>().GetComponent<Renderer>().material;
		float angle = flag.eulerAngles.y, offset = water.GetTextureOffset("_MainTex").x;
		Wait(1);
		// One second turns the flag by 100 degrees, compared to one decimal.
		Assert.Equal(100f, Angle(flag.eulerAngles.y - angle), 1);
		// One second shifts the water texture's x offset by -0.5, compared to three decimals.
		Assert.Equal(-0.5f, water.GetTextureOffset("_MainTex").x - offset, 3);
	}

	// ---------------------------------------------------------------- 24. saved values

	[Fact]
	public void SavedValuesAreSetReadDeletedAndClearedAndAMissingIntReadsAndSavesZero()
	{
		SaveManager save = SingleTon<SaveManager>.Instance;
		// A missing int reads as 0 and is stored, so HasKey turns true; a missing float reads 0
		// without being stored.
		Assert.Equal(0, save.GetInt(Prefs.cannonCount));
		Assert.True(save.HasKey(Prefs.cannonCount));
		Assert.Equal(0f, save.GetFloat("Volume"));
		Assert.False(save.HasKey("Volume"));

		save.SetInt(Prefs.totalCoins, 5);
		save.SetFloat("Volume", 0.5f);
		save.SetString("Name", "A");
		Assert.Equal(5, save.GetInt(Prefs.totalCoins));
		Assert.Equal(0.5f, save.GetFloat("Volume"));
		Assert.Equal("A", save.GetString("Name"));

		// DeleteKey removes only that key; ClearSaveData below removes every saved value.
		save.DeleteKey(Prefs.totalCoins);
		Assert.False(save.HasKey(Prefs.totalCoins));
		Assert.True(save.HasKey("Name"));
		save.ClearSaveData();
		Assert.False(save.HasKey("Name") || save.HasKey("Volume") || save.HasKey(Prefs.cannonCount));
	}
}
