/*
 * Plays the battle scene one fixed frame at a time through the base class's commands and checks
 * waves, shooting, enemy attacks, cover, sword duels, the R and Y keys and the camera. Small
 * helpers read live state from LevelManager, the player and the enemies. ClearWave and WinDuels
 * act as a player would, tapping archers in cover or clicking quick-time buttons, and fail through
 * Assert once a time budget runs out. _seen keeps every enemy ClearWave met so that a test can
 * count archers by type after a wave, and some tests clear it between waves. The state machine
 * test runs without a scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Privador;
using Privador.AI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The battle: waves, shooting, enemy attacks, cover, the sword duel, keys R and Y, the camera.</summary>
public class BattleTests : Play
{
	/// <summary>
	/// Filled by ClearWave on every frame, so an archer killed and removed later is still counted;
	/// being a set, an archer seen on many frames counts once.
	/// </summary>
	readonly HashSet<EnemyAI> _seen = new HashSet<EnemyAI>();

	static LevelManager Level() { return LevelManager.Instance; }

	static Player_States State() { return Player().GetCurrentState(); }

	static PlayerHealth Health() { return Player().GetComponent<PlayerHealth>(); }

	/// <summary>The current wave's enemies (their cover points are the wave's), dead ones too.</summary>
	static List<EnemyAI> WaveEnemies()
	{
		// An enemy belongs to the current wave when its cover point is one of LevelManager's
		// active ones, so enemies with no cover point are left out; dead ones count while
		// FindObjectsOfType still returns them.
		return Enemies().Where(e => e.assosiatedCoverPoint != null && Level().ActiveCoverPoints.Contains(e.assosiatedCoverPoint)).ToList();
	}

	/// <summary>
	/// Crouch or Combat means the archer has reached its cover point; Chase, running there, does
	/// not, so taps aim only at archers holding still.
	/// </summary>
	static bool InCover(EnemyAI e) { return !e.IsDead() && (e.currentState == AIStates.Crouch || e.currentState == AIStates.Combat); }

	/// <summary>As a player does: taps the wave's archers once they are in cover, until the wave is cleared
	/// or an archer in cover matches stopAt. Every enemy of the wave is kept in _seen.</summary>
	void ClearWave(Func<EnemyAI, bool> stopAt = null)
	{
		// t adds FrameTime per pass as simulated seconds; the loop ends as soon as EnemyWave
		// reports the wave cleared.
		for (float t = 0; !EnemyWave.Instance.IsWaveCleared(); t += Program.FrameTime)
		{
			// Sixty simulated seconds bound the loop, so a stuck wave fails the test instead of
			// hanging it.
			Assert.True(t < 60, "timed out clearing wave " + Level().currentWaveNo);
			List<EnemyAI> wave = WaveEnemies();
			// Recorded on each pass because archers spawn to reopened cover points during the wave
			// and a killed one may be gone a few frames later.
			_seen.UnionWith(wave);
			EnemyAI target = wave.FirstOrDefault(InCover);
			// stopAt lets a caller return with a chosen archer still alive in cover, such as the
			// first armoured one.
			if (target != null && stopAt != null && stopAt(target)) return;
			// Taps only while the player is Idle; with no archer in cover or the player busy, one
			// frame runs so the scene moves on.
			if (target != null && State() == Player_States.Idle) Tap(target);
			else Engine.Step(Program.FrameTime);
		}
	}

	/// <summary>
	/// Counts _seen by enemy type; clearing wave 1 gives 6 for Archer.
	/// </summary>
	int Seen(AITypes type) { return _seen.Count(e => e.enemyType == type); }

	/// <summary>Clicks the quick-time buttons as they come until the duel's kills reach the count.</summary>
	static void WinDuels(int kills)
	{
		// NoOfKills is the level's running total, so kills is a cumulative target: WinDuels(1)
		// then WinDuels(3) wins one duel and then two more.
		for (float t = 0; Level().NoOfKills < kills; t += Program.FrameTime)
		{
			Assert.True(t < 10, "timed out in the duel");
			// Engine.Click's result is dropped: on frames with no button there is nothing to click
			// and the frame still runs.
			Engine.Click("QTButton(Clone)");
			Engine.Step(Program.FrameTime);
		}
	}

	/// <summary>An archer's bow looses an arrow at the player, as its attack clip's event does.</summary>
	static void EnemyArrow(EnemyAI archer) { archer.animator.gameObject.SendMessage("ReleaseArrow"); }

	static EnemyAI ArcherInCover()
	{
		// Waits up to 10 s for any enemy in cover and returns the first one FindObjectsOfType
		// yields.
		WaitUntil(() => Enemies().Any(InCover), 10, "an archer in cover");
		return Enemies().First(InCover);
	}

	// ---------------------------------------------------------------- one test per job

	[Fact]
	public void Wave1ArchersRunToCoverCrouchThenStandAndShoot()
	{
		Start();
		Wait(0.2f);
		// The third argument also finds the banner while it is inactive, which the check after the
		// archers crouch needs.
		Text banner = GlobalHelper.FindChildGameObject(Named("HUD").transform, "WaveNo", true).GetComponent<Text>();
		Assert.True(banner.gameObject.activeSelf);
		Assert.Equal("Wave 1", banner.text);
		// An archer must be running within 2 s, and while running no enemy is in the combat area.
		WaitUntil(() => Enemies().Any(e => e.currentState == AIStates.Chase), 2, "an archer running");
		Assert.False(EnemyManager.Instance.IsAnyAIInCombatArea());
		// Once both archers crouch the wave banner must be hidden.
		WaitUntil(() => Enemies().Count(e => e.currentState == AIStates.Crouch) == 2, 10, "two archers crouching");
		Assert.False(banner.gameObject.activeSelf);
		List<CoverPoint> covers = Enemies().Select(e => e.assosiatedCoverPoint).Distinct().ToList();
		Assert.Equal(2, covers.Count);
		// The two cover points taken are exactly the level's active ones, compared by name because
		// the orders need not match.
		Assert.Equal(covers.OrderBy(c => c.name), Level().ActiveCoverPoints.OrderBy(c => c.name));
		foreach (EnemyAI e in Enemies())
		{
			// Each archer stands within 1 unit of its cover point, which is marked occupied.
			Assert.True(Vector3.Distance(e.transform.position, e.assosiatedCoverPoint.transform.position) < 1f);
			Assert.Equal(CoverPoint.CurrentState.eCS_OCCUPIED, e.assosiatedCoverPoint.m_CurrentState);
		}
		// Standing up (Combat) counts as being in the combat area, and the archer's arrow must
		// lower health within 4 s.
		WaitUntil(() => Enemies().Any(e => e.currentState == AIStates.Combat), 5, "an archer standing");
		Assert.True(EnemyManager.Instance.IsAnyAIInCombatArea());
		WaitUntil(() => Health().Health < 100, 4, "its arrow");
		ClearWave();
		// Clearing wave 1 meets six plain archers and no armoured ones, all from two spawn points
		// and using the same two cover points.
		Assert.Equal(new[] { 6, 0 }, new[] { Seen(AITypes.Archer), Seen(AITypes.ArmoredArcher) });
		Assert.Equal(2, _seen.Select(e => e.spawnPoint).Distinct().Count());
		Assert.Equal(2, _seen.Select(e => e.assosiatedCoverPoint).Distinct().Count());
	}

	[Fact]
	public void ATapLoosesAnArrowThatKillsAnArcherWhichIsThenRemovedAndCounted()
	{
		Start();
		EnemyAI archer = ArcherInCover();
		// Right after the tap command the player is already in Shoot.
		Tap(archer);
		Assert.Equal(Player_States.Shoot, State());
		WaitUntil(() => archer.IsDead(), 2, "the arrow");
		// The arrow object is still in the scene when the archer dies, and death shows as Gethit.
		Assert.NotNull(Named("Arrow(Clone)"));
		Assert.Equal(AIStates.Gethit, archer.CurrentState);
		// The archer is destroyed when its death clip ends, and == null reports a destroyed
		// object.
		WaitUntil(() => archer == null, 3, "the death clip's end");
		// EnemyManager must drop the destroyed archer from its list rather than keep a null entry.
		Assert.DoesNotContain(EnemyManager.Instance.m_TotalAIs, e => e == null);
		// The Archer achievement is saved as count 1 with its flag false.
		Assert.Equal("1_false", PlayerPrefs.GetString("ACH_Archer"));
		Assert.Equal(Player_States.Idle, State());
	}

	[Fact]
	public void EnemyArrowsAndSpearsLowerHealthTheBarAndFlashRedWithoutAHit()
	{
		Start();
		// Waits up to 15 s for the first enemy hit.
		WaitUntil(() => Health().Health < 100, 15, "an enemy arrow");
		int health = Health().Health;
		// One arrow costs 10 of the 100 health.
		Assert.Equal(90, health);
		// The red flash shows yet the player stays Idle: an arrow does not put the player in
		// GetHit.
		Assert.True(Named("RedPlane").activeSelf);
		Assert.Equal(Player_States.Idle, State());
		Wait(0.6f);
		// After 0.6 s the health bar's fill equals health / 100, e.g. 90 gives 0.9, compared to 3
		// decimals.
		Assert.Equal(Health().Health / 100f, Named("FillArea").GetComponent<Image>().fillAmount, 3);
		EnemyAI archer = ArcherInCover();
		health = Health().Health;
		// The spear is thrown by sending the message its animation event sends; the hit is
		// detected by the log line DamageMaker writes when it enters the player.
		archer.animator.gameObject.SendMessage("ThrowSpear");
		WaitUntil(() => Logged("DamageMaker entered Player"), 3, "the spear");
		Assert.True(Health().Health < health);
	}

	[Fact]
	public void TakeCoverCrouchesForFiveSecondsTheButtonCoolsDownAndAQuickTimeSuccessShoots()
	{
		Start();
		Wait(0.5f);
		// Taking cover crouches the model and disables the button for the whole cover time.
		Click("TakeCover");
		Animator model = Player().animator;
		Button cover = Named("TakeCover").GetComponent<Button>();
		Assert.Equal(Player_States.Cover, State());
		Assert.True(model.GetBool("InCrouch"));
		Assert.False(cover.interactable);
		// 4.8 s and then 0.4 s bracket the five-second cover: still Cover at 4.8 s, Idle by 5.2 s.
		Wait(4.8f);
		Assert.Equal(Player_States.Cover, State());
		Wait(0.4f);
		Assert.Equal(Player_States.Idle, State());
		Assert.False(model.GetBool("InCrouch"));
		// On leaving cover the CoolDown overlay shows and the button refuses clicks; Engine.Click
		// returns false where Click would fail the test.
		Assert.True(Named("CoolDown").activeSelf);
		Assert.False(Engine.Click("TakeCover"));
		// The cooldown ends within 6 s, enabling the button again and hiding the overlay.
		WaitUntil(() => cover.interactable, 6, "the cooldown");
		Assert.False(Named("CoolDown").activeSelf);
		Click("TakeCover");
		Assert.Equal(Player_States.Cover, State());
		// No quick-time button comes while in cover (they come in duels only): report one as QTButton does.
		Player().ProcessInput(InputData.QT_Success, Vector3.zero);
		// A quick-time success while in cover makes the player shoot and stand up.
		Assert.Equal(Player_States.Shoot, State());
		Assert.False(model.GetBool("InCrouch"));
	}

	[Fact]
	public void SwordDuelKillsGiveAKillAndFiveCoinsThenTheRunStartsWave2()
	{
		Start();
		// After wave 1 the duel starts: TakeOutSword, with the cover button hidden.
		ClearWave();
		WaitUntil(() => State() == Player_States.TakeOutSword, 4, "the duel");
		Assert.False(Named("TakeCover").activeSelf);
		WaitUntil(() => Named("QTButton(Clone)") != null, 4, "a quick-time button");
		// The first kill gives 5 coins, and the HUD's kill and coin labels show 1 and 5.
		WinDuels(1);
		Assert.Equal(5, PlayerPrefs.GetInt("TotalCoins"));
		Assert.Equal("1", Named("AIKills").GetComponentInChildren<Text>().text);
		Assert.Equal("5", Named("Coins").GetComponentInChildren<Text>().text);
		// Two more kills bring the coins to 15, then the player runs to the next cover.
		WinDuels(3);
		Assert.Equal(15, PlayerPrefs.GetInt("TotalCoins"));
		WaitUntil(() => State() == Player_States.Run, 1, "the run");
		CameraMgr cam = Camera.main.GetComponent<CameraMgr>();
		Transform next = Named("PlayerCover1").transform;
		// Wave 2 starts with the screen fully black, the player placed on PlayerCover1,
		// CurrCoverPt set to it and the camera back in normal mode.
		WaitUntil(() => Level().currentWaveNo == 2, 4, "wave 2");
		Assert.True(cam.IsCameraFullyBlack());
		Assert.Equal(next.position, Player().transform.position);
		Assert.Same(next, Player().CurrCoverPt);
		Assert.Equal(CameraMode.NormalMode, cam.CAM_MODE);
		Assert.True(Named("TakeCover").activeSelf);
		WaitUntil(() => State() == Player_States.Idle, 1, "the end of the run");
		// Once the fade plane is hidden, the camera sits at the cover point plus its follow
		// offset, within 0.1.
		WaitUntil(() => !cam.m_FadeEffectPlane.gameObject.activeSelf, 2, "the fade in");
		Assert.True(Vector3.Distance(cam.transform.position, next.position + cam.m_FollowOffset) < 0.1f, "the camera follows");
		WaitUntil(() => WaveEnemies().Count == 2, 3, "wave 2's archers");
	}

	[Fact]
	public void KeyYSkipsToTheNextCoverKillingTheWaveAndKeyRStartsADuel()
	{
		Start();
		// Waiting 2.5 s lets both wave-1 archers spawn.
		Wait(2.5f);
		List<EnemyAI> wave1 = Enemies();
		Assert.Equal(2, wave1.Count);
		// Key Y kills the whole wave at once and moves the player to PlayerCover1, making wave 2
		// current and swapping setups: setup 1 active, setup 0 inactive.
		Do("key Y");
		Assert.All(wave1, e => Assert.True(e.IsDead()));
		Transform cover1 = Named("PlayerCover1").transform;
		Assert.Equal(cover1.position, Player().transform.position);
		Assert.Equal(2, Level().currentWaveNo);
		Assert.True(Level().setups[1].gameObject.activeSelf);
		Assert.False(Level().setups[0].gameObject.activeSelf);
		// Key R starts a duel at once, with the sword enemy at PlayerCover2; 0.6 s later the hand
		// sword shows and the bow model is hidden.
		Do("key R");
		Assert.Equal(Player_States.TakeOutSword, State());
		GameObject sword = GameObject.FindGameObjectWithTag(Tags.SwordEnemyAI);
		Assert.Equal(Named("PlayerCover2").transform.position, sword.transform.position);
		Wait(0.6f);
		Assert.True(Named("HandSword").activeSelf);
		Assert.False(Named("A@Bow_01").activeSelf);
		// The duel is on only when the player and the sword enemy are both in their combat states.
		WaitUntil(() => State() == Player_States.SwordCombat && sword.GetComponent<EnemyAISword>().GetCurrentState() == SwordAI_States.Combat, 3, "the duel");
		WaitUntil(() => Named("QTButton(Clone)") != null, 2, "a quick-time button");
		GameObject button = Named("QTButton(Clone)");
		Wait(0.05f);
		// The clicked button must be destroyed even though the bow object is inactive during the
		// duel.
		Click("QTButton(Clone)");
		Assert.True(button == null, "a clicked button goes, though the bow is hidden");
	}

	[Fact]
	public void FaderClearsCameraTakesCombatPoseAndAMissedButtonCosts30WithAHitARedFlashAndAShake()
	{
		Start();
		GUITexture fader = Find<ScreenFader>().guiTexture;
		// At start the fader is shown almost opaque (alpha above 0.9) and the camera already sits
		// at the player plus its follow offset.
		Assert.True(fader.enabled && fader.color.a > 0.9f);
		Camera cam = Camera.main;
		CameraMgr mgr = cam.GetComponent<CameraMgr>();
		Assert.True(Vector3.Distance(cam.transform.position, Player().transform.position + mgr.m_FollowOffset) < 0.01f);
		Wait(3);
		// Within 3 s the fade has finished: alpha 0 and the texture disabled.
		Assert.False(fader.enabled);
		Assert.Equal(0f, fader.color.a);
		Do("key R");
		// Key R turns the camera to combat mode, which brings it to the combat offset within 2 s.
		Assert.Equal(CameraMode.CombatMode, mgr.CAM_MODE);
		WaitUntil(() => Vector3.Distance(cam.transform.position, Player().transform.position + mgr.m_CombatOffset) < 0.05f, 2, "the combat pose");
		// Clicking nothing lets a quick-time button expire: GetHit costs 30 (100 to 70), the
		// button goes and the red plane shows.
		WaitUntil(() => State() == Player_States.GetHit, 6, "a missed quick-time button");
		Assert.Equal(70, Health().Health);
		Assert.Null(Named("QTButton(Clone)"));
		GameObject red = Named("RedPlane");
		Assert.True(red.activeSelf);
		// Camera positions over nine frames: the start and then eight steps.
		List<Vector3> shake = new List<Vector3> { cam.transform.position };
		for (int i = 0; i < 8; i++) { Engine.Step(Program.FrameTime); shake.Add(cam.transform.position); }
		Func<Vector3, float>[] axes = { v => v.x, v => v.y, v => v.z };
		// A shake shows as a reversal on some axis: two successive moves with a negative product,
		// e.g. +0.1 then -0.05 gives -0.005; i runs 1 to 7 so that i + 1 stays within the nine
		// samples.
		Assert.True(axes.Any(a => Enumerable.Range(1, 7).Any(i => (a(shake[i]) - a(shake[i - 1])) * (a(shake[i + 1]) - a(shake[i])) < 0)), "the camera shakes");
		// The hit ends back in SwordCombat within 1 s, and the red flash fades within 1.5 s more.
		WaitUntil(() => State() == Player_States.SwordCombat, 1, "the hit's end");
		WaitUntil(() => !red.activeSelf, 1.5f, "the red flash to fade");
	}

	// ---------------------------------------------------------------- rules and error paths

	[Fact]
	public void SpawnPointsGrowOnWaves4And7UpTo4AndCoverPointsOnOddWavesUpTo6()
	{
		Start();
		List<int> spawns = new List<int>(), covers = new List<int>();
		for (int wave = 1; wave <= 11; wave++)
		{
			// Waves 1 to 11 in turn, each one after the first reached by key Y.
			if (wave > 1) Do("key Y");
			Assert.Equal(wave, Level().currentWaveNo);
			int n = Level().ActiveCoverPoints.Count;
			// Waits until each active cover point has its archer, giving n + 1 seconds so that
			// more cover points get more time.
			WaitUntil(() => WaveEnemies().Count == n, n + 1, "the cover points to be taken");
			Wait(0.1f); // the newest archer starts, so that Y finds it
			covers.Add(n);
			// Distinct spawn points among the wave's archers give the number of spawn points in
			// use.
			spawns.Add(WaveEnemies().Select(e => e.spawnPoint).Distinct().Count());
		}
		// Spawn points: 2, then 3 from wave 4 and 4 from wave 7; cover points: 2, rising by one on
		// each odd wave from 3 and held at 6 from wave 9.
		Assert.Equal(new[] { 2, 2, 2, 3, 3, 3, 4, 4, 4, 4, 4 }, spawns);
		Assert.Equal(new[] { 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 6 }, covers);
	}

	[Fact]
	public void ArchersGrowByFourAWaveArmouredOnesComeFromWave5AndTheirFirstHitBreaksTheShield()
	{
		Start();
		// Three presses of Y reach wave 4, which is then cleared by play.
		for (int i = 0; i < 3; i++) Do("key Y");
		ClearWave();
		// Wave 4 meets 18 plain archers, six plus four for each of three waves, and no armoured
		// ones.
		Assert.Equal(new[] { 18, 0 }, new[] { Seen(AITypes.Archer), Seen(AITypes.ArmoredArcher) });
		WaitUntil(() => State() == Player_States.Idle, 1, "the player's bow");
		Do("key Y");
		// Cleared once wave 5 has begun, so that only wave 5's enemies are counted.
		_seen.Clear();
		// Stops at the first armoured archer in cover, leaving it alive; by then 22 plain archers
		// have been met.
		ClearWave(e => e.enemyType == AITypes.ArmoredArcher);
		Assert.Equal(22, Seen(AITypes.Archer));
		EnemyAI armoured = WaveEnemies().First(e => InCover(e) && e.enemyType == AITypes.ArmoredArcher);
		// armour[0] is the shield object that must disappear on the first hit.
		GameObject armour = armoured.armour[0];
		Assert.True(armour.activeSelf);
		WaitUntil(() => State() == Player_States.Idle, 1, "the player's bow");
		Tap(armoured);
		// The first arrow leaves the armoured archer at exactly 100, hides its shield and counts 1
		// toward the arrowSmith achievement.
		WaitUntil(() => armoured.Health < 200, 2, "the arrow");
		Assert.Equal(100, armoured.Health);
		Assert.False(armour.activeSelf);
		Assert.Equal("1_false", PlayerPrefs.GetString("ACH_arrowSmith"));
		ClearWave();
		// Wave 5 totals 22 plain and 2 armoured archers, with arrowSmith's count now 2.
		Assert.Equal(new[] { 22, 2 }, new[] { Seen(AITypes.Archer), Seen(AITypes.ArmoredArcher) });
		Assert.Equal("2_false", PlayerPrefs.GetString("ACH_arrowSmith"));
		WaitUntil(() => State() == Player_States.Idle, 1, "the player's bow");
		Do("key Y");
		_seen.Clear();
		ClearWave();
		// Wave 6 brings 26 plain and 4 armoured archers.
		Assert.Equal(new[] { 26, 4 }, new[] { Seen(AITypes.Archer), Seen(AITypes.ArmoredArcher) });
	}

	[Fact]
	public void ACoverPointReopensWhenItsArcherDiesAndAWaitingArcherSpawnsToIt()
	{
		Start();
		// With both cover points taken and 1.5 s more, only two enemies exist: the others wait for
		// a cover point to reopen.
		WaitUntil(() => Enemies().Count(InCover) == 2, 10, "two archers in cover");
		Wait(1.5f);
		Assert.Equal(2, Enemies().Count);
		EnemyAI first = Enemies().First(InCover);
		CoverPoint cover = first.assosiatedCoverPoint;
		Tap(first);
		WaitUntil(() => first.IsDead(), 2, "the arrow");
		// Killing one frees its cover point; within 2 s a third enemy spawns to that same point,
		// which is assigned to it and no longer free.
		WaitUntil(() => Enemies().Count == 3, 2, "a waiting archer");
		EnemyAI next = Enemies().Single(e => e != first && e.assosiatedCoverPoint == cover);
		Assert.Same(next, cover.AssignedTo);
		Assert.False(cover.IsFree());
	}

	/// <summary>
	/// A minimal state that counts how often DoBeforeEntering runs, telling the test which instance
	/// the machine entered.
	/// </summary>
	sealed class Probe : FSMState
	{
		public int entered;
		/// <summary>
		/// stateID is the key AddState and ChangeState work with.
		/// </summary>
		public Probe(uint id) { stateID = id; }
		public override void DoBeforeEntering() { entered++; }
		public override void UpdateState() { }
	}

	[Fact]
	public void TheStateMachineRejectsADuplicateOrNullState()
	{
		StateMachine sm = new StateMachine();
		Probe first = new Probe(0), second = new Probe(1), duplicate = new Probe(1);
		sm.AddState(first);
		sm.AddState(second);
		// A second state with id 1 and a null state are both refused, each with its log line.
		sm.AddState(duplicate);
		sm.AddState(null);
		Assert.True(Logged("State already exists"));
		Assert.True(Logged("Trying to add NULL state"));
		// The first state added becomes current without DoBeforeEntering; ChangeState(1) enters
		// the first state given id 1, so the duplicate was never kept.
		Assert.Same(first, sm.CurrentState);
		Assert.Equal(0, first.entered);
		sm.ChangeState(1);
		Assert.Same(second, sm.CurrentState);
		Assert.Equal(1, second.entered);
		Assert.Equal(0, duplicate.entered);
	}

	[Fact]
	public void TapsOnAButtonOrUnder3UnitsAheadDoNotShoot()
	{
		Start();
		Wait(0.5f);
		// A tap on a HUD button leaves the player Idle.
		Do("tap 770 450");
		Assert.Equal(Player_States.Idle, State());
		// A point 2 units ahead is under the 3-unit limit: after 1 s the player is still Idle and
		// no arrow exists, while 6 units ahead shoots.
		Tap(new Vector3(1, 0, 2));
		Wait(1);
		Assert.Equal(Player_States.Idle, State());
		Assert.Null(Named("Arrow(Clone)"));
		Tap(new Vector3(1, 0, 6));
		Wait(0.5f);
		Assert.NotNull(Named("Arrow(Clone)"));
	}

	[Fact]
	public void DamageIsIgnoredUnderAShieldInCoverAndHalfASecondAfterARevive()
	{
		Start();
		PlayerPrefs.SetInt("ShieldCount", 1);
		PlayerPrefs.SetInt("TotalCoins", 50);
		EnemyAI archer = ArcherInCover();
		PlayerHealth health = Health();
		// Looses one enemy arrow directly and returns the health it cost: 10 normally, 0 while
		// damage is ignored.
		Func<int> shot = () => { int before = health.Health; EnemyArrow(archer); return before - health.Health; };
		Click("Shield");
		Assert.Equal(0, shot());
		// Past the shield's 3 s, arrows hurt again; in cover they do not.
		Wait(3.1f);
		Assert.Equal(10, shot());
		Click("TakeCover");
		Assert.Equal(0, shot());
		// Cover lasts five seconds, so at 5.1 s the player is Idle and exposed again.
		Wait(5.1f);
		Assert.Equal(Player_States.Idle, State());
		while (!health.IsDead()) Assert.Equal(10, shot());
		WaitUntil(() => Named("GameOver").activeSelf, 3, "game over");
		Wait(0.1f);
		Click("Respawn");
		// Respawn and then ReviveByCoins restore full health; arrows do nothing right after, and
		// cost 10 again after 0.6 s.
		Click("ReviveByCoins");
		Assert.Equal(100, health.Health);
		Assert.Equal(0, shot());
		Wait(0.6f);
		Assert.Equal(10, shot());
	}
}
