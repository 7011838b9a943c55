/*
 * Plays the battle scene with power-up counts, coins and achievement values written to PlayerPrefs
 * before Start, then clicks HUD buttons and checks counts, labels, effects and one-shot sounds.
 * Saved writes alternating key and value pairs; Label, StoreMessage and Sounds read results back
 * from the HUD, the store panel and the AudioSource children under an emitter. The cannon, shield,
 * rain and brigade tests check that a second use while one is running spends nothing. The store,
 * achievement and sound tests follow pausing, coin rewards, queued popups and muting across timed
 * waits.
 */
using System.Collections.Generic;
using System.Linq;
using Privador;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Power-ups, the in-game store, achievements and sound, played through the battle scene.</summary>
public class PowerUpTests : Play
{
	/// <summary>Saved values as a saved game would hold them before the battle starts.</summary>
	static void Saved(params object[] keyValues)
	{
		// Pairs go key then value: ints are saved with SetInt and other values as strings, e.g.
		// ("ShieldCount", 1, "ACH_protector", "49_False") sets one int and one string.
		for (int i = 0; i < keyValues.Length; i += 2)
			if (keyValues[i + 1] is int n) PlayerPrefs.SetInt((string)keyValues[i], n);
			else PlayerPrefs.SetString((string)keyValues[i], (string)keyValues[i + 1]);
	}

	static int Int(string key) { return PlayerPrefs.GetInt(key); }

	/// <summary>The text of a HUD element (a label or the label under it).</summary>
	static string Label(string name) { return GlobalHelper.FindChildGameObject(HUDManager.Instance.transform, name, true).GetComponentInChildren<Text>(true).text; }

	/// <summary>
	/// The message is the Text on the store's child named Text; it stays empty until a purchase
	/// fails.
	/// </summary>
	static string StoreMessage() { return Store().transform.FindChild("Text").GetComponent<Text>().text; }

	static int Health() { return Player().GetComponent<PlayerHealth>().Health; }

	static PowerUpManager PowerUps() { return Player().GetComponent<PowerUpManager>(); }

	static GameObject Store() { return Named("InGameStore"); }

	static GameManager.GameState State() { return GameManager.Instance.gameState; }

	/// <summary>The one-shot sources of that clip playing on the emitter.</summary>
	static List<AudioSource> Sounds(Transform emitter, string clip)
	{
		// A playing one-shot is a child source named "Audio" plus the clip name, so a count of 0
		// after a wait shows that the sound has ended and its source is gone.
		return emitter.GetComponentsInChildren<AudioSource>().Where(a => a.name == "Audio" + clip).ToList();
	}

	static Transform Cam() { return Camera.main.transform; }

	/// <summary>Presses a key, then runs one more frame so that every script has seen it.</summary>
	static void Key(string k) { Do("key " + k); Engine.Step(Program.FrameTime); }

	/// <summary>Waits until the two first enemies crouch at their cover points.</summary>
	static List<EnemyAI> WaitForEnemiesInCover()
	{
		// Counts Crouch only, the state archers hold on reaching cover before standing to shoot.
		WaitUntil(() => Enemies().Count(e => e.currentState == Privador.AI.AIStates.Crouch) == 2, 10, "two enemies in cover");
		return Enemies();
	}

	// ---------------------------------------------------------------- 7. cannon

	[Fact]
	public void CannonSpendsABallAndBouldersAtTheCoverPointsKillTheEnemiesThere()
	{
		// With one ball saved, firing drops the count and its label to 0 and plays one fire sound
		// on the camera.
		Saved("CannonCount", 1);
		Start();
		List<EnemyAI> inCover = WaitForEnemiesInCover();
		Click("CannonBall");
		Assert.Equal(0, Int("CannonCount"));
		Assert.Equal("0", Label("CannonBall"));
		Assert.Single(Sounds(Cam(), "CannonBallFired"));
		Wait(0.35f);
		// 0.35 s in, one boulder per active cover point is in flight, two in wave 1.
		Assert.Equal(2, PowerUps().activeBoulders.Count);
		// An enemy counts once it is dead or already destroyed; the log line of a boulder entering
		// an archer and the Blast object confirm the hit.
		WaitUntil(() => inCover.All(e => e == null || e.IsDead()), 5, "the boulders to kill the enemies in cover");
		Assert.True(Logged("Boulder entered : Archer"));
		Assert.NotNull(Named("Blast(Clone)"));
		WaitUntil(() => PowerUps().activeBoulders.Count == 0, 2, "the boulders to be spent");
	}

	[Fact]
	public void CannonFiresAtMostThreeBouldersAndNeitherFiresNorSpendsWhileTheyFly()
	{
		Saved("CannonCount", 2);
		Start();
		// Four presses of Y, half a second apart, reach wave 5 with its four cover points.
		for (int i = 0; i < 4; i++) { Do("key Y"); Wait(0.5f); }
		Assert.Equal(5, LevelManager.Instance.currentWaveNo);
		Assert.Equal(4, LevelManager.Instance.ActiveCoverPoints.Count);
		Click("CannonBall");
		Assert.Equal(1, Int("CannonCount"));
		// A second click while the volley flies spends nothing.
		Click("CannonBall");
		Assert.Equal(1, Int("CannonCount"));
		int most = 0;
		// most keeps the peak number in flight; the wait ends once more than one has flown and
		// none remain, and the peak must be 3 against four cover points.
		WaitUntil(() => (most = Mathf.Max(most, PowerUps().activeBoulders.Count)) > 1 && PowerUps().activeBoulders.Count == 0, 5, "the volley to land");
		Assert.Equal(3, most);
		Click("CannonBall");
		// After landing the cannon fires again, spending the last ball, with a single boulder in
		// flight.
		Assert.Equal(0, Int("CannonCount"));
		Assert.Single(PowerUps().activeBoulders);
	}

	// ---------------------------------------------------------------- 8. shield

	[Fact]
	public void ShieldSpendsOneAndKeepsOffEveryHitForThreeSeconds()
	{
		Saved("ShieldCount", 1);
		Start();
		// Waits for a first hit so that health can be shown to hold while shielded.
		WaitUntil(() => Health() < 100, 15, "the archers to hit");
		int health = Health();
		Click("Shield");
		Assert.Equal(0, Int("ShieldCount"));
		Assert.True(PowerUps().IsShieldActive);
		Assert.True(PowerUps().shield.activeSelf);
		Assert.Single(Sounds(Cam(), "SheildActive"));
		// Health holds to 2.9 s; the shield drops within the next 0.2 s with its off sound, and
		// hits land again within 3 s.
		Wait(2.9f);
		Assert.Equal(health, Health());
		WaitUntil(() => !PowerUps().IsShieldActive, 0.2f, "the shield to drop");
		Assert.False(PowerUps().shield.activeSelf);
		Assert.Single(Sounds(Cam(), "SheildDeActive"));
		WaitUntil(() => Health() < health, 3, "a hit after the shield");
	}

	[Fact]
	public void ShieldIsNotSpentWhileOneIsUp()
	{
		Saved("ShieldCount", 2);
		Start();
		Click("Shield");
		Wait(1);
		Click("Shield");
		// A click 1 s into the shield spends nothing: count and label stay 1.
		Assert.Equal(1, Int("ShieldCount"));
		Assert.Equal("1", Label("Shield"));
		// The shield still ends 3 s after the first click (up at 2.9 s, down at 3.1 s), so the
		// second click did not extend it.
		Wait(1.9f);
		Assert.True(PowerUps().IsShieldActive);
		Wait(0.2f);
		Assert.False(PowerUps().IsShieldActive);
		// With no shield up, a click spends the last one.
		Click("Shield");
		Assert.Equal(0, Int("ShieldCount"));
		Assert.True(PowerUps().IsShieldActive);
	}

	// ---------------------------------------------------------------- 9. rain of arrows

	[Fact]
	public void RainOfArrowsKillsEveryEnemyHalfASecondApart()
	{
		Saved("ArrowsCount", 1);
		Start();
		WaitUntil(() => EnemyManager.Instance.m_TotalAIs.Count == 2, 5, "two enemies");
		// EnemyManager's list order is the kill order checked below.
		List<EnemyAI> enemies = EnemyManager.Instance.m_TotalAIs.ToList();
		Click("Arrows");
		Assert.Equal(0, Int("ArrowsCount"));
		GameObject rain = Named("Arrow_fx(Clone)");
		Assert.True(rain.activeSelf);
		// The rain effect shows and its sound plays on the player, not the camera.
		Assert.Single(Sounds(Player().transform, "RainOfArrows"));
		// Kills come half a second apart: none by 0.4 s, the first by 0.55 s, the second alive at
		// 0.9 s and dead by 1.05 s.
		Wait(0.4f);
		Assert.DoesNotContain(enemies, e => e.IsDead());
		Wait(0.15f);
		Assert.True(enemies[0].IsDead());
		Assert.False(enemies[1].IsDead());
		Wait(0.35f);
		Assert.False(enemies[1].IsDead());
		Wait(0.15f);
		Assert.True(enemies[1].IsDead());
		Wait(4);
		// The effect object is hidden about five seconds after the click.
		Assert.False(rain.activeSelf);
	}

	[Fact]
	public void OnlyOneRainOfArrowsAtATime()
	{
		Saved("ArrowsCount", 2);
		Start();
		Wait(2);
		Click("Arrows");
		Wait(1);
		// The click 1 s in spends nothing while IsROAComplete is false; the rain ends within 4.5 s
		// more.
		Click("Arrows");
		Assert.Equal(1, Int("ArrowsCount"));
		Assert.False(RainOfArrows.Instance.IsROAComplete());
		WaitUntil(() => RainOfArrows.Instance.IsROAComplete(), 4.5f, "the rain to end");
		List<EnemyAI> alive = EnemyManager.Instance.m_TotalAIs.Where(e => !e.IsDead()).ToList();
		Assert.NotEmpty(alive);
		// Enemies still alive after the first rain die under a new one, half a second each plus
		// 0.1 s.
		Click("Arrows");
		Assert.Equal(0, Int("ArrowsCount"));
		Wait(0.5f * alive.Count + 0.1f);
		Assert.All(alive, e => Assert.True(e.IsDead()));
	}

	// ---------------------------------------------------------------- 10. elephant brigade

	[Fact]
	public void BrigadeSendsTwoElephantsASpawnPointAcrossKillingTheEnemiesTheyTouch()
	{
		Saved("brigadeCount", 1);
		Start();
		List<EnemyAI> inCover = WaitForEnemiesInCover();
		Click("Brigade");
		Assert.Equal(0, Int("brigadeCount"));
		// One use spawns 4 elephants, two for each of wave 1's two spawn points.
		Assert.Equal(4, ElephantWave.Instance.elephantsSpawned.Count);
		Assert.Single(Sounds(Cam(), "ElephantsRun"));
		// Elephants kill the enemies they touch, then leave the list and are destroyed.
		WaitUntil(() => inCover.All(e => e == null || e.IsDead()), 8, "the elephants to kill the enemies in cover");
		WaitUntil(() => ElephantWave.Instance.elephantsSpawned.Count == 0, 8, "the elephants to run off");
		Assert.Null(Named("Elephant(Clone)"));
	}

	[Fact]
	public void OnlyOneStampedeAtATime()
	{
		Saved("brigadeCount", 2);
		Start();
		Click("Brigade");
		Wait(1);
		// A click during the stampede spends nothing and spawns no more: still 4 elephants.
		Click("Brigade");
		Assert.Equal(1, Int("brigadeCount"));
		Assert.Equal(4, ElephantWave.Instance.elephantsSpawned.Count);
		// IsReadyToDeploy turns true within 10 s; the next click spends the last and spawns 4
		// again.
		WaitUntil(() => ElephantWave.Instance.IsReadyToDeploy(), 10, "the stampede to end");
		Click("Brigade");
		Assert.Equal(0, Int("brigadeCount"));
		Assert.Equal(4, ElephantWave.Instance.elephantsSpawned.Count);
	}

	// ---------------------------------------------------------------- 11. in-game store

	[Fact]
	public void PowerUpAtZeroOpensThePausingStoreWhereFiftyCoinsBuyOneAndBackResumes()
	{
		Saved("TotalCoins", 100);
		Start();
		Wait(2);
		// With no ball saved the click opens the store and pauses the game: the first enemy does
		// not move for a whole second.
		Click("CannonBall");
		Assert.True(Store().activeSelf);
		Assert.Equal(GameManager.GameState.Paused, State());
		Assert.Equal("100", Label("StoreCoins"));
		Vector3 at = Enemies()[0].transform.position;
		Wait(1);
		Assert.Equal(at, Enemies()[0].transform.position);
		// One cannon ball costs 50: coins go from 100 to 50 on both the store and HUD labels, and
		// the count becomes 1.
		Click("BuyCannonBall");
		Assert.Equal(1, Int("CannonCount"));
		Assert.Equal(50, Int("TotalCoins"));
		Assert.Equal("50", Label("StoreCoins"));
		Assert.Equal("50", Label("Coins"));
		Assert.Equal("1", Label("CannonBall"));
		// Back closes the store and resumes play: the enemy moves within 0.5 s.
		Click("Back");
		Assert.False(Store().activeSelf);
		Assert.Equal(GameManager.GameState.InGame, State());
		Wait(0.5f);
		Assert.NotEqual(at, Enemies()[0].transform.position);

		// A second InGameStore made at runtime is destroyed within one frame, leaving a single
		// store.
		GameObject second = new GameObject("SecondStore");
		second.AddComponent<InGameStore>();
		Engine.Step(Program.FrameTime);
		Assert.True(second == null, "one store is kept");
	}

	[Fact]
	public void StoreSellsEachPowerUpDownToExactlyFiftyThenSaysNoSufficientCoins()
	{
		Saved("TotalCoins", 200);
		Start();
		Click("Shield");
		Assert.True(Store().activeSelf);
		string[] counts = { "CannonCount", "ShieldCount", "ArrowsCount", "brigadeCount" };
		string[] buys = { "BuyCannonBall", "BuyShield", "BuyArrows", "BuyBrigade" };
		for (int i = 0; i < 4; i++)
		{
			Click(buys[i]);
			Assert.Equal(1, Int(counts[i]));
			// Each purchase costs 50, so coins go 150, 100, 50, 0 for i = 0 to 3.
			Assert.Equal(150 - 50 * i, Int("TotalCoins"));
		}
		Assert.Equal("", StoreMessage());
		// At 0 coins each purchase fails with the message and leaves its count at 1; Back clears
		// the message and resumes.
		foreach (string buy in buys)
		{
			Click(buy);
			Assert.Equal("NO SUFFICIENT COINS", StoreMessage());
		}
		Assert.All(counts, c => Assert.Equal(1, Int(c)));
		Assert.Equal(0, Int("TotalCoins"));
		Click("Back");
		Assert.Equal("", StoreMessage());
		Assert.Equal(GameManager.GameState.InGame, State());
		Assert.Equal(new[] { "1", "1", "1", "1" }, new[] { "CannonBall", "Shield", "Arrows", "Brigade" }.Select(Label));
	}

	// ---------------------------------------------------------------- 16. achievements

	[Fact]
	public void UnlockedAchievementIsSavedPopsUpOnceAndGivesAHundredCoins()
	{
		// Protector is saved one use short; one shield use brings it to 50 while its flag stays
		// False, boom stays 0 and saviour starts at 1.
		Saved("ShieldCount", 1, "ACH_protector", "49_False");
		Start();
		Click("Shield");
		Assert.Equal("0_false", PlayerPrefs.GetString("ACH_boom"));
		Assert.Equal("50_False", PlayerPrefs.GetString("ACH_protector"));
		Assert.Equal("1_false", PlayerPrefs.GetString("ACH_saviour"));
		Wait(0.3f);
		// 0.3 s later the popup is open with the Protector title and description; the 100 coins
		// come only when it closes 3 s later, with the flag then True.
		Animator popup = Named("Achievement").GetComponent<Animator>();
		Assert.True(popup.GetBool("IsOpen"));
		Assert.Equal("Protector", Label("Title"));
		Assert.Equal("Use the Shield Powerup 50 times.", Named("Achievement").GetComponent<UIAchievementItem>().description);
		Assert.Equal(0, Int("TotalCoins"));
		Wait(3);
		Assert.False(popup.GetBool("IsOpen"));
		Assert.Equal("50_True", PlayerPrefs.GetString("ACH_protector"));
		Assert.Equal(100, Int("TotalCoins"));
		Assert.Equal("100", Label("Coins"));
		// 4 s more bring no second popup and no second reward.
		Wait(4);
		Assert.False(popup.GetBool("IsOpen"));
		Assert.Equal(100, Int("TotalCoins"));
	}

	[Fact]
	public void SavedAchievementCountsStayAndUnlockedOnesPopUpOneAtATimeUnlessShown()
	{
		// Saved counts stay as saved, and no popup shows before the click; one shield use then
		// brings protector to 50 and saviour to 250 together.
		Saved("ShieldCount", 1, "ACH_protector", "49_False", "ACH_saviour", "249_False", "ACH_boom", "70_True", "ACH_Archer", "7_False");
		Start();
		Wait(1);
		Assert.Equal("7_False", PlayerPrefs.GetString("ACH_Archer"));
		Assert.Equal("", Named("Achievement").GetComponent<UIAchievementItem>().title);
		Click("Shield");
		Wait(0.3f);
		// Popups come one at a time: Protector with its 100 coins, then Saviour, whose flag turns
		// True with 100 more; boom, saved with True, stays as saved and no third reward follows.
		Assert.Equal("Protector", Label("Title"));
		Wait(3);
		Assert.Equal(100, Int("TotalCoins"));
		Assert.Equal("Saviour", Label("Title"));
		Assert.Equal("250_False", PlayerPrefs.GetString("ACH_saviour"));
		Wait(3.2f);
		Assert.Equal(200, Int("TotalCoins"));
		Assert.Equal("250_True", PlayerPrefs.GetString("ACH_saviour"));
		Assert.Equal("70_True", PlayerPrefs.GetString("ACH_boom"));
		Wait(3.5f);
		Assert.Equal(200, Int("TotalCoins"));
	}

	// ---------------------------------------------------------------- 18. sound

	[Fact]
	public void LevelMusicTurnsToPanicForTheDuelAndBackForTheRun()
	{
		Start();
		// LevelAudio loops NormalBG at start; key R's duel switches it to PanicBG, whose volume
		// then rises to 1.
		AudioSource music = Named("LevelAudio").GetComponent<AudioSource>();
		Assert.Equal("NormalBG", music.clip.name);
		Assert.True(music.isPlaying && music.loop);
		Do("key R");
		WaitUntil(() => music.clip.name == "PanicBG", 1, "the panic music");
		Assert.True(music.isPlaying);
		WaitUntil(() => music.volume == 1, 1, "the fade-in");
		// Clicks quick-time buttons each frame until the run, the music staying PanicBG on every
		// frame, then back to NormalBG at full volume within 2 s.
		for (float t = 0; Player().GetCurrentState() != Player_States.Run; t += Program.FrameTime)
		{
			Assert.True(t < 20, "timed out winning the duel");
			Engine.Click("QTButton(Clone)");
			Engine.Step(Program.FrameTime);
			Assert.Equal("PanicBG", music.clip.name);
		}
		WaitUntil(() => music.clip.name == "NormalBG" && music.volume == 1, 2, "the normal music back");
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void OneShotIsNotDoubledOnTheSameEmitterUnlessAllowed()
	{
		Saved("CannonCount", 1);
		Start();
		WaitForEnemiesInCover();
		Click("CannonBall");
		// The two boulders explode less than a clip length apart, both sounding on the camera.
		int most = 0;
		// most keeps the peak number of explode sources on the camera while both boulders explode;
		// a peak of 1 shows the second explosion added no copy during the first.
		WaitUntil(() => (most = Mathf.Max(most, Sounds(Cam(), "CannonBallExplode").Count)) > 0
			&& Engine.Logged.Count(l => l.Contains("Boulder entered")) == 2, 5, "both boulders to explode");
		Assert.Equal(1, most);
		// 0.6 s later the clip has ended and its source is gone.
		Wait(0.6f);
		Assert.Empty(Sounds(Cam(), "CannonBallExplode"));
		// No player action asks for a second copy: the allowed case is called as a script would.
		AudioClip clip = AudioClipContainer.Instance.CannonBallExplode;
		// On one emitter a second Play of the same clip returns null unless the third argument
		// allows it; another emitter gets its own copy.
		Assert.NotNull(AudioManager.Instance.Play(clip, Cam()));
		Assert.Null(AudioManager.Instance.Play(clip, Cam()));
		Assert.NotNull(AudioManager.Instance.Play(clip, Cam(), true));
		Assert.NotNull(AudioManager.Instance.Play(clip, Player().transform));
		// After one frame the camera holds two copies and the player one, and both copies on the
		// camera are gone within 0.5 s.
		Engine.Step(Program.FrameTime);
		Assert.Equal(2, Sounds(Cam(), "CannonBallExplode").Count);
		Assert.Single(Sounds(Player().transform, "CannonBallExplode"));
		Wait(0.5f);
		Assert.Empty(Sounds(Cam(), "CannonBallExplode"));
	}

	[Fact]
	public void SavedMuteAudioMutesBothAndMAndSToggleMusicAndEffectsApart()
	{
		// MuteAudio saved as 1 mutes music and effects from the start, the shield's sound
		// included.
		Saved("MuteAudio", 1, "ShieldCount", 3);
		Start();
		Wait(0.1f);
		AudioSource music = Named("LevelAudio").GetComponent<AudioSource>();
		Assert.True(music.mute);
		Click("Shield");
		Assert.True(Sounds(Cam(), "SheildActive")[0].mute);
		// M unmutes only the music: the shield's off sound still plays muted.
		Key("M");
		Assert.False(music.mute);
		Wait(3.2f);
		Assert.True(Sounds(Cam(), "SheildDeActive")[0].mute);
		// S unmutes effects so that a new shield sound is heard, the music stays on, and M then
		// mutes the music again while effects stay unmuted.
		Key("S");
		Click("Shield");
		Assert.False(Sounds(Cam(), "SheildActive")[0].mute);
		Assert.False(music.mute);
		Key("M");
		Assert.True(music.mute);
		Assert.False(AudioManager.Instance.MuteSFX);
	}
}
