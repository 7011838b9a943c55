// The host's part: what Unity's scenes, prefabs, assets and animation clips would hold. It builds the
// objects with the components, named children and inspector values that the game's scripts look up,
// and holds no game rule.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Privador;
using Privador.AI;
using Privador.UI;

/// <summary>
/// Holds the scene builders and the prefab table. Register hands Engine one builder per scene name
/// and fills the Resources table once. Each builder creates inactive roots, sets their components
/// and fields, and ends with ActivateRoots, which switches them all on together.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// These strings are the keys RegisterScene stores the builders under, so a scene name given to
	/// Application.LoadLevel must be one of them. Program loads Battle unless --scene names
	/// another.
	/// </summary>
	public const string Battle = "L1_world_3", Loading = "LoadingScreen", Menu = "MainMenu";
	/// <summary>
	/// Given to the store singleton in Register as its Android product list, in this order.
	/// </summary>
	public static readonly string[] CoinPacks = { "com.privador.ashoka.cp150", "com.privador.ashoka.cp300", "com.privador.ashoka.cp450", "com.privador.ashoka.cp750" };

	/// <summary>Registers the scenes, the Resources prefabs and the assets, as the built game holds them.</summary>
	public static void Register(string versionUrl)
	{
		// The platform is set before the store's Android product list is assigned, so the two
		// agree before any scene is built.
		Application.platform = RuntimePlatform.Android;
		PrivadorPlugin.PrivadorStore.GetInstance().m_android_products = CoinPacks;
		// The menu builder is wrapped in a lambda so it can capture versionUrl. The other two take
		// no argument and are passed as method groups. Nothing is built here; each builder runs
		// only when its scene is loaded.
		Engine.RegisterScene(Menu, () => BuildMainMenu(versionUrl));
		Engine.RegisterScene(Loading, BuildLoadingScreen);
		Engine.RegisterScene(Battle, BuildBattle);
		// Prefabs are made once, at startup, and shared by every later scene build. BuildPlayer
		// depends on this because it reads _arrow.
		RegisterPrefabs();
	}

	// ---------------------------------------------------------------- building blocks

	static GameObject _arrow;
	/// <summary>
	/// Roots created since the last ActivateRoots. Each scene builder must end with ActivateRoots,
	/// which activates and empties this list. Otherwise its roots stay inactive until the next
	/// scene build switches them on.
	/// </summary>
	static readonly List<GameObject> _roots = new List<GameObject>();

	/// <summary>A scene root, inactive until the scene is complete, so inspector values are set before Awake.</summary>
	static GameObject Root(string name, Vector3 pos = default(Vector3), bool ui = false)
	{
		// The ui flag gives canvas and screen roots a RectTransform from creation, like the
		// elements that UI() hangs beneath them.
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.SetActive(false);
		go.transform.position = pos;
		// Recorded here so ActivateRoots can switch it on together with the rest of the scene.
		_roots.Add(go);
		return go;
	}

	static void ActivateRoots()
	{
		// Roots are switched on in the order they were created, after every builder call for the
		// scene has set its fields.
		foreach (GameObject go in _roots) go.SetActive(true);
		// Emptied so the next scene build starts with no roots left over from this one.
		_roots.Clear();
	}

	/// <summary>
	/// Children are active unless active is false. They remain hidden while their root is inactive.
	/// Those built inactive stay off after ActivateRoots, for example the player's HandSword and
	/// Shield.
	/// </summary>
	static GameObject Node(string name, Transform parent, Vector3 localPos = default(Vector3), bool active = true)
	{
		GameObject go = new GameObject(name);
		// The parent is set first, so localPosition and localRotation are measured in the parent's
		// space. For example, SpearNode at (0, 1.6, 0.8) sits 1.6 above and 0.8 ahead of the
		// archer's root.
		go.transform.parent = parent;
		go.transform.localPosition = localPos;
		go.transform.localRotation = Quaternion.identity;
		if (!active) go.SetActive(false);
		return go;
	}

	/// <summary>A UI element; its position is its centre in screen pixels, a size makes it hit by touches.</summary>
	static GameObject UI(string name, Transform parent, float x = 400, float y = 240, float w = 0, float h = 0, bool active = true)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.parent = parent;
		// This sets the world position, not the local one, so the centre stays in screen pixels
		// wherever the parent sits. A CoolDown at 750,70 under the TakeCover button at 750,70
		// stays at 750,70.
		go.transform.position = new Vector3(x, y, 0);
		((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
		if (!active) go.SetActive(false);
		return go;
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		// A label has the default zero size and centre, so it never takes a tap itself. The button
		// or element it hangs under does.
		Text t = UI(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Button Btn(string name, Transform parent, float x, float y, float w = 100, float h = 50, bool active = true)
	{
		// The Image is added before the Button. Btn returns the Button so callers can hang a label
		// on its transform. The default 100 by 50 size makes the button hit by touches.
		GameObject go = UI(name, parent, x, y, w, h, active);
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}

	/// <summary>The camera the scripts find as Camera.main.</summary>
	static GameObject MainCamera()
	{
		GameObject cam = Root("Main Camera");
		// This tag makes the object Camera.main. Program.Status needs it to print each enemy's
		// @x,y screen point and leaves the points out without it.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return cam;
	}

	static AudioClip Clip(string name, float length) { return AudioClip.Create(name, length); }

	static Sprite Sprite(string name) { Sprite s = new Sprite(); s.name = name; return s; }

	static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider c = go.AddComponent<BoxCollider>();
		// Cover points and the elephant use trigger boxes; the ground box is solid.
		c.center = center; c.size = size; c.isTrigger = trigger;
		return c;
	}

	/// <summary>
	/// With no events this still adds a bare Animator, as for the elephant, the QTButton and the
	/// achievement.
	/// </summary>
	static Animator Anim(GameObject go, params string[] events)
	{
		Animator a = go.AddComponent<Animator>();
		// Each event: "when|delay|receiver", as the clips' animation events are laid out.
		foreach (string e in events)
		{
			// The text is split on '|' into clip name, delay and receiver. For example,
			// "Attack|0.5|ThrowSpear" becomes ("Attack", 0.5, "ThrowSpear"). The delay is parsed
			// with the invariant culture, so "0.5" reads the same under any locale. Text with
			// fewer than three parts throws.
			string[] p = e.Split('|');
			a.AddClipEvent(p[0], float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture), p[2]);
		}
		return a;
	}

	// ---------------------------------------------------------------- prefabs and assets

	static void RegisterPrefabs()
	{
		// The prefab is named after the last path segment: "Particles/Blast" gives "Blast".
		// "PunchPFX" has no '/', so LastIndexOf returns -1, the substring starts at 0 and the
		// whole string is kept.
		foreach (string p in new[] { "Particles/AI_Blood2_fx", "Particles/Blast", "PunchPFX", "Powerups/Arrow_fx" })
			Engine.RegisterResource(p, Engine.NewPrefab(p.Substring(p.LastIndexOf('/') + 1)));
		Engine.RegisterResource("UI/achivements_locked", Sprite("achivements_locked"));
		Engine.RegisterResource("UI/achivements_unlocked", Sprite("achivements_unlocked"));

		// The arrow prefab is kept in _arrow rather than registered as a resource, because both
		// archer bows and, later, the player's bow take it directly.
		GameObject arrow = _arrow = Engine.NewPrefab("Arrow");
		// Enemy projectiles: the archer's bullet deals 10 damage and the armoured archer's spear
		// deals 15.
		GameObject enemyArrow = Bullet("EnemyArrow", 10);
		GameObject spear = Bullet("Spear", 15);
		Engine.RegisterResource("AI/Archer", Archer("Archer", 100, arrow, enemyArrow, false));
		Engine.RegisterResource("AI/ArmoredArcher", Archer("ArmoredArcher", 200, arrow, spear, true));
		Engine.RegisterResource("AI/AI_Sword", Swordsman());

		GameObject boulder = Engine.NewPrefab("Boulder");
		Node("Model", boulder.transform);
		SphereCollider bc = boulder.AddComponent<SphereCollider>();
		bc.radius = 0.5f; bc.isTrigger = true;
		boulder.AddComponent<Boulder>();
		Engine.RegisterResource("Powerups/Boulder", boulder);

		GameObject elephant = Engine.NewPrefab("Elephant");
		// The 90-degree turn about y points the elephant's forward along +x.
		elephant.transform.rotation = Quaternion.Euler(0, 90, 0);
		// The box is centred 1.5 up with height 3, so it spans y from 0 to 3 and rests on the
		// ground's top face.
		Box(elephant, new Vector3(0, 1.5f, 0), new Vector3(3, 3, 3), true);
		Anim(elephant);
		elephant.AddComponent<Elephant>().distance = 40;
		Engine.RegisterResource("Powerups/Elephant", elephant);

		GameObject qt = Engine.NewPrefab("QTButton");
		qt.AddComponent<Image>();
		qt.AddComponent<Button>();
		Anim(qt);
		qt.AddComponent<QTButton>();
		Engine.RegisterResource("ButtonPrefab/QTButton", qt);

		Engine.RegisterResource("UI/PopUp", PopUpPrefab());
	}

	static GameObject Bullet(string name, int damage)
	{
		// A small trigger sphere, radius 0.2, carrying the damage value the archer setup passes
		// in.
		GameObject b = Engine.NewPrefab(name);
		SphereCollider c = b.AddComponent<SphereCollider>();
		c.radius = 0.2f; c.isTrigger = true;
		b.AddComponent<DamageMaker>().damageValue = damage;
		return b;
	}

	static GameObject Archer(string name, int health, GameObject arrow, GameObject bullet, bool armoured)
	{
		GameObject ai = Engine.NewPrefab(name);
		// Archers take the enemy tag. The swordsman takes SwordEnemyAI instead, which
		// Program.Status looks up separately.
		ai.tag = Tags.enemy;
		GameObject model = Node("Model", ai.transform);
		// Bow hangs under Model, while SpearNode hangs directly under the root, so each offset is
		// measured from a different parent.
		GameObject bow = Node("Bow", model.transform, new Vector3(0.3f, 1.4f, 0.6f));
		GameObject node = Node("SpearNode", ai.transform, new Vector3(0, 1.6f, 0.8f));
		GameObject armour = Node("Armour", model.transform);
		CapsuleCollider cc = ai.AddComponent<CapsuleCollider>();
		// The capsule is centred 1 up with height 2, so it covers the archer from y 0 to 2.
		cc.center = new Vector3(0, 1, 0); cc.radius = 0.4f; cc.height = 2;
		ai.AddComponent<NavMeshAgent>().stoppingDistance = 0.1f;
		ai.AddComponent<AIController>();
		// The attack clip looses an arrow from the bow (archer) or throws a spear (armoured archer);
		// the death clips end with AfterDeath.
		if (armoured)
			Anim(model, "Attack|0.5|ThrowSpear", "DeathType|1.5|AfterDeath");
		else
			Anim(model, "Attack|0.2|SpawnArrow", "Attack|0.5|ReleaseArrow", "DeathType|1.5|AfterDeath");
		model.AddComponent<EnemyAnimEvents>();
		BowScript bs = bow.AddComponent<BowScript>();
		// Archer arrows deal 10 damage, against the player's 100 set in BuildPlayer.
		bs.arrowPrefab = arrow; bs.damage = 10;
		EnemyAI e = ai.AddComponent<EnemyAI>();
		e.health = health;
		e.enemyType = armoured ? AITypes.ArmoredArcher : AITypes.Archer;
		e.crouchProps.minTimeToCrouch = 2; e.crouchProps.maxTimeToCrouch = 4;
		// Traced through Combat: within 30 units the timer reaches 2 s three times, firing the
		// attack trigger at 2, 4 and 6 s. At 8 s the shot count equals 3 and the archer returns to
		// Crouch. Beyond 30 units it walks instead.
		e.combatProps.comabtAreaRange = 30; e.combatProps.shootDelay = 2; e.combatProps.noOfBullets = 3;
		e.combatProps.bulletPrefab = bullet; e.combatProps.spearSpawnNode = node;
		// The armoured archer lists its Armour child. The plain archer gets an empty array, never
		// null.
		e.armour = armoured ? new[] { armour } : new GameObject[0];
		e.sfxs.getHit = Clip("EnemyGetHit", 0.5f);
		return ai;
	}

	static GameObject Swordsman()
	{
		GameObject ai = Engine.NewPrefab("AI_Sword");
		// Status finds swordsmen through this tag and prints each one's state after the enemy
		// list.
		ai.tag = Tags.SwordEnemyAI;
		GameObject model = Node("Model", ai.transform);
		GameObject sword = Node("Sword", model.transform, new Vector3(0.3f, 1, 0.5f));
		GameObject blood = Node("BloodSpawnPt", model.transform, new Vector3(0, 1.2f, 0));
		sword.AddComponent<TrailRenderer>();
		// The swordsman moves with a CharacterController and has no NavMeshAgent, unlike the
		// archers.
		CharacterController c = ai.AddComponent<CharacterController>();
		c.center = new Vector3(0, 1, 0); c.radius = 0.4f; c.height = 2;
		List<string> ev = new List<string>();
		// Each of SwordAttack1 to SwordAttack3 gets StartTranslation2 at 0.05 and StopTranslation
		// at 0.5.
		for (int i = 1; i <= 3; i++)
		{
			ev.Add("SwordAttack" + i + "|0.05|StartTranslation2");
			ev.Add("SwordAttack" + i + "|0.5|StopTranslation");
		}
		// The Killed clip fires blood at 0.1, starts moving at 0.2, stops at 0.6 and reports
		// completion at 1.5.
		ev.AddRange(new[] { "Killed|0.1|SpawnBloodPFX", "Killed|0.2|StartTranslation", "Killed|0.6|StopDeathAnimTranslation", "Killed|1.5|DeathAnimComplete" });
		Anim(model, ev.ToArray());
		SwordAI_Model m = model.AddComponent<SwordAI_Model>();
		m.m_Sword = sword.transform; m.m_BloodSpawnPt = blood.transform;
		EnemyAISword s = ai.AddComponent<EnemyAISword>();
		s.m_Model = model.transform;
		return ai;
	}

	static GameObject PopUpPrefab()
	{
		GameObject p = Engine.NewPrefab("PopUp");
		Label("Title", p.transform);
		Label("Message", p.transform);
		Btn("POP_UP_CLOSE", p.transform, 400, 180);
		Btn("POP_UP_YES", p.transform, 340, 180);
		Btn("POP_UP_NO", p.transform, 460, 180);
		p.AddComponent<UIPopup>();
		return p;
	}

	// ---------------------------------------------------------------- scenes

	static void BuildLoadingScreen()
	{
		// The loading screen has only a camera and the LoadScene script, and no EventSystem.
		GameObject screen = Root("LoadingScreen", default(Vector3), true);
		UI("Light", screen.transform);
		UI("Wheel", screen.transform);
		screen.AddComponent<LoadScene>();
		MainCamera();
		ActivateRoots();
	}

	static void BuildMainMenu(string versionUrl)
	{
		MainCamera();
		// Each interactive scene builds its own EventSystem root.
		Root("EventSystem").AddComponent<EventSystem>();
		Root("AudioClipContainer").AddComponent<AudioClipContainer>().MenuClick = Clip("MenuClick", 0.2f);
		GameObject canvas = Root("Canvas", default(Vector3), true);

		GameObject store = UI("StoreScreen", canvas.transform);
		GameObject bg = UI("BG", store.transform);
		Label("Text", Btn("Coins", bg.transform, 700, 430).transform, "Store");
		Label("Text", UI("TotalCoins", bg.transform, 400, 440).transform, "0");
		// Each row names the item's background, its image and its buy button.
		string[][] items = { new[] { "CannonBallBg", "CannonBallImg", "CannonBall" }, new[] { "ShieldBg", "shieldImg", "Shield" },
			new[] { "ArrowsBg", "ArrowsImg", "Arrows" }, new[] { "BrigadeBg", "BrigadeImg", "Brigade" } };
		for (int i = 0; i < items.Length; i++)
		{
			// The rows sit at x = 130, 310, 490 and 670.
			float x = 130 + i * 180;
			GameObject itemBg = UI(items[i][0], bg.transform, x, 260);
			GameObject img = UI(items[i][1], itemBg.transform, x, 300);
			img.AddComponent<Image>();
			Label("Text", img.transform);
			Label("Text", itemBg.transform);
			Label("50Coins", Btn(items[i][2], itemBg.transform, x, 180, 140, 50).transform, "50 COINS");
		}
		StoreScreen ss = store.AddComponent<StoreScreen>();
		ss._storeImg = new[] { Sprite("cp150"), Sprite("cp300"), Sprite("cp450"), Sprite("cp750") };
		ss._utilitiesImg = new[] { Sprite("cannon"), Sprite("shield"), Sprite("arrows"), Sprite("brigade") };

		// The new-version box starts inactive. Its DOWNLOAD_ONLY button is built inactive as well.
		GameObject box = UI("NewVersionInfo", canvas.transform, 400, 240, 0, 0, false);
		Label("Text", box.transform, "A NEW VERSION IS AVAILABLE.");
		Btn("SKIP", box.transform, 300, 160);
		Btn("DOWNLOAD", box.transform, 500, 160);
		Btn("DOWNLOAD_ONLY", box.transform, 400, 160, 100, 50, false);
		box.AddComponent<NewVersionInfo>();
		BundleVersionChecker checker = Root("VersionChecker").AddComponent<BundleVersionChecker>();
		checker.m_NewVersionDisplayBox = box;
		// This is the URL Program takes from --version-url.
		checker.VERSION_CONTROL_LINK = versionUrl;
		ActivateRoots();
	}

	/// <summary>The battle: the player at cover point 0 and, ahead of each player cover point, an
	/// enemy setup with its spawn points, cover points and elephant spawn points.</summary>
	static void BuildBattle()
	{
		GameObject ground = Root("Ground");
		// The box is 1 thick and centred at -0.5, so its top face lies at y = 0 over 400 by 400
		// units.
		Box(ground, new Vector3(0, -0.5f, 0), new Vector3(400, 1, 400), false);
		Root("EventSystem").AddComponent<EventSystem>();

		// Player cover points 0..4, each leading to the next; the last leads back to the first.
		const int setupCount = 5;
		Transform[] playerCovers = new Transform[setupCount];
		for (int i = 0; i < setupCount; i++)
		{
			// Player cover points lie 40 apart on z, at 0, 40, 80, 120 and 160.
			GameObject pc = Root("PlayerCover" + i, new Vector3(0, 0, i * 40));
			pc.tag = Tags.PlayerCoverPts;
			playerCovers[i] = pc.transform;
		}
		// All cover points are created before this loop, so each can link to the next. The modulo
		// wraps the last back: (4 + 1) % 5 = 0.
		for (int i = 0; i < setupCount; i++)
			playerCovers[i].gameObject.AddComponent<PlayerCoverPt>().m_NextCoverPoint = playerCovers[(i + 1) % setupCount];

		GameObject level = Root("LevelManager");
		Node("WaveNo", level.transform, new Vector3(0, 3, 10), false).AddComponent<TextMesh>().text = "Wave ";
		LevelManager lm = level.AddComponent<LevelManager>();
		for (int i = 0; i < setupCount; i++)
			lm.setups.Add(Setup(i, new Vector3(0, 0, i * 40)).transform);

		Root("EnemyAnimatorHashIDs").AddComponent<EnemyAnimatorHashIDs>();
		BattleClips(Root("AudioClipContainer").AddComponent<AudioClipContainer>());
		GameObject levelAudio = Root("LevelAudio");
		levelAudio.tag = Tags.LevelAudio;
		LevelAudio la = levelAudio.AddComponent<LevelAudio>();
		la.normalBG = Clip("NormalBG", 60); la.panicBG = Clip("PanicBG", 60);

		BuildPlayer();
		BuildCamera();
		BuildCanvas();
		Root("LevelInputManager").AddComponent<LevelInputManager>();
		GameObject fader = Root("ScreenFader");
		fader.AddComponent<GUITexture>().color = Color.black;
		fader.AddComponent<ScreenFader>();
		GameObject reporter = Root("Reporter");
		reporter.AddComponent<Reporter>();
		reporter.AddComponent<ReporterGUI>();
		Root("Flag", new Vector3(-10, 5, 30)).AddComponent<Rotate>();
		GameObject water = Root("Water", new Vector3(0, -0.2f, 60));
		Mesh mesh = new Mesh();
		// A unit quad on the xz-plane, with UVs matching its four corners.
		mesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 1), new Vector3(1, 0, 1) };
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		water.AddComponent<Renderer>();
		Waves waves = water.AddComponent<Waves>();
		waves.mesh = mesh; waves.offsetX = true;
		ActivateRoots();
	}

	static GameObject Setup(int index, Vector3 origin)
	{
		GameObject setup = Root("Setup" + index, origin);
		// Spawn points far ahead, cover points in the camera's view ahead and to the left, elephants
		// entering from both sides across the cover points.
		float[] spawnX = { -16, -4, 6, -26 };
		// Spawn points are 30 ahead of the setup's origin, so Setup1 at z = 40 spawns enemies at z
		// = 70.
		for (int i = 0; i < spawnX.Length; i++)
			Node("SpawnPoint" + i, setup.transform, new Vector3(spawnX[i], 0, 30)).AddComponent<SpawnPoint>();
		// Each pair is (x, z) in setup space. For example, CoverPoint0 sits at (-6, 14).
		float[][] cover = { new float[] { -6, 14 }, new float[] { -2, 13 }, new float[] { -10, 15 }, new float[] { 1, 15 }, new float[] { -13, 13 }, new float[] { -4, 16 } };
		for (int i = 0; i < cover.Length; i++)
		{
			GameObject cp = Node("CoverPoint" + i, setup.transform, new Vector3(cover[i][0], 0, cover[i][1]));
			cp.tag = Tags.aiCoverPoint;
			// The trigger box spans y from 0 to 0.5 and 1.5 square.
			Box(cp, new Vector3(0, 0.25f, 0), new Vector3(1.5f, 0.5f, 1.5f), true);
			cp.AddComponent<CoverPoint>();
		}
		// The elephant spawns sit at z 13.5 and 15.5, inside the cover points' z range of 13 to
		// 16. Their x values, -30 and 20, lie beyond the cover points' x range of -13 to 1 on each
		// side.
		Node("ElephantSpawnLeft", setup.transform, new Vector3(-30, 0, 13.5f)).AddComponent<ElephantSpawnPoint>();
		Node("ElephantSpawnRight", setup.transform, new Vector3(20, 0, 15.5f)).AddComponent<ElephantSpawnPoint>();
		return setup;
	}

	static void BattleClips(AudioClipContainer c)
	{
		string[] names = { "ShootArrow", "ArrowHitShield", "ArrowHitBody", "Die1", "Die2", "SwordHitBody", "PlayerGetHit", "ElephantsRun",
			"CannonBallFired", "CannonBallExplode", "RainOfArrows", "SheildActive", "SheildDeActive", "MenuClick", "QTButtonClick" };
		foreach (string n in names)
			typeof(AudioClipContainer).GetField(n).SetValue(c, Clip(n, n == "ElephantsRun" ? 5 : 0.5f));
	}

	static void BuildPlayer()
	{
		GameObject player = Root("Player");
		player.tag = Tags.player;
		GameObject model = Node("Model", player.transform);
		GameObject bow = Node("A@Bow_01", model.transform, new Vector3(0.3f, 1.4f, 0.3f));
		// The hand sword starts inactive and the belt sword active.
		GameObject handSword = Node("HandSword", model.transform, new Vector3(0.3f, 1, 0.4f), false);
		GameObject beltSword = Node("BeltSword", model.transform, new Vector3(-0.2f, 0.9f, 0));
		GameObject blood = Node("BloodSpawnPt", model.transform, new Vector3(0, 1.2f, 0));
		// The shield hangs from the player's root, not from Model, and starts inactive.
		Node("Shield", player.transform, new Vector3(0, 1, 0.6f), false);
		handSword.AddComponent<TrailRenderer>();
		CharacterController cc = player.AddComponent<CharacterController>();
		cc.center = new Vector3(0, 1, 0); cc.radius = 0.4f; cc.height = 2;

		// Clip names such as "GetHitOrDeath=1" are passed to AddClipEvent as they stand.
		List<string> ev = new List<string> { "Shoot|0.1|SpawnArrow", "Shoot|0.3|ReleaseArrow", "Shoot|0.7|ShootComplete",
			"TakeOutSword|0.5|TakeOutSword", "TakeOutBow|0.5|TakeOutBow",
			"GetHitOrDeath=1|0.8|GetHitCompleted", "GetHitOrDeath=2|0.8|GetHitCompleted", "GetHitOrDeath=3|1.5|DeathAnimComplete" };
		// Each sword attack starts moving at 0.05, spawns blood at 0.4 and stops at 0.5.
		for (int i = 1; i <= 3; i++)
		{
			ev.Add("SwordAttack" + i + "|0.05|StartTranslation2");
			ev.Add("SwordAttack" + i + "|0.4|SpawnBloodPFX");
			ev.Add("SwordAttack" + i + "|0.5|StopTranslation");
		}
		Anim(model, ev.ToArray());
		Player_Model pm = model.AddComponent<Player_Model>();
		pm.m_HandSword = handSword.transform; pm.m_BeltSword = beltSword.transform; pm.m_Bow = bow.transform; pm.m_BloodSpawnPt = blood.transform;
		BowScript bs = bow.AddComponent<BowScript>();
		bs.arrowPrefab = _arrow;
		// This equals the plain archer's health of 100 and half the armoured archer's 200.
		bs.damage = 100;

		Player p = player.AddComponent<Player>();
		p.m_Model = model.transform;
		player.AddComponent<PlayerHealth>().maxHealth = 100;
		PowerUpManager pu = player.AddComponent<PowerUpManager>();
		pu.delay = 0.3f;
	}

	static void BuildCamera()
	{
		GameObject cam = MainCamera();
		// Three planes sit 0.5 in front of the camera and start inactive. Only the fade and red
		// planes are assigned to CameraMgr here.
		GameObject fade = Node("FadePlane", cam.transform, new Vector3(0, 0, 0.5f), false);
		fade.AddComponent<Renderer>();
		GameObject red = Node("RedPlane", cam.transform, new Vector3(0, 0, 0.5f), false);
		red.AddComponent<Renderer>();
		GameObject bloodScreen = Node("BloodScreen", cam.transform, new Vector3(0, 0, 0.5f), false);
		bloodScreen.AddComponent<Renderer>();
		CameraMgr cm = cam.AddComponent<CameraMgr>();
		cm.m_FadeEffectPlane = fade.transform; cm.m_RedEffectPlane = red.transform;
		cam.AddComponent<CameraShake>();
	}

	static void BuildCanvas()
	{
		GameObject canvas = Root("Canvas", default(Vector3), true);
		GameObject hudGo = UI("HUD", canvas.transform);
		hudGo.tag = Tags.HUD;
		Transform hud = hudGo.transform;

		// A fill amount of 1 starts the bar full.
		UI("FillArea", hud, 120, 450).AddComponent<Image>().fillAmount = 1;
		Label("Text", UI("AIKills", hud, 300, 450).transform, "0");
		Label("Text", UI("Coins", hud, 500, 450).transform, "0");
		Label("WaveNo", hud, "Wave ").gameObject.SetActive(false);
		UI("BloodScreenEffect", hud).AddComponent<Image>();
		Btn("Pause", hud, 770, 450, 50, 50);

		GameObject powerUps = UI("PowerUps", hud);
		Text[] counts = new Text[4];
		string[] names = { "CannonBall", "Shield", "Arrows", "Brigade" };
		for (int i = 0; i < names.Length; i++)
			counts[i] = Label("Count", Btn(names[i], powerUps.transform, 40, 300 - i * 60, 60, 50).transform, "0");
		Button cover = Btn("TakeCover", hud, 750, 70, 80, 80);
		// A zero-size overlay at the TakeCover button's centre, hidden until something turns it
		// on.
		GameObject coolDown = UI("CoolDown", cover.transform, 750, 70, 0, 0, false);
		coolDown.AddComponent<Image>();
		Label("Text", coolDown.transform);

		GameObject revive = UI("RevivePopup", hud, 400, 240, 0, 0, false);
		Btn("Revive", revive.transform, 340, 200);
		Btn("WatchVideoAd", revive.transform, 460, 200);
		Btn("Skip", revive.transform, 400, 140);

		GameObject ach = UI("Achievement", hud, 400, 400);
		Label("Title", ach.transform); Label("Description", ach.transform);
		UI("Icon", ach.transform).AddComponent<Image>();
		Anim(ach);
		ach.AddComponent<UIAchievementItem>();

		GameObject store = UI("InGameStore", hud, 400, 240, 0, 0, false);
		Label("Text", store.transform);
		GameObject storeCoins = UI("StoreCoins", store.transform, 400, 400);
		Text storeCoinsText = Label("Text", storeCoins.transform, "0");
		string[] buys = { "BuyCannonBall", "BuyShield", "BuyArrows", "BuyBrigade" };
		for (int i = 0; i < buys.Length; i++)
			Btn(buys[i], store.transform, 160 + i * 160, 240, 140, 60);
		Btn("Back", store.transform, 400, 100);
		// The store gets the coin Text, while HUDManager gets the StoreCoins object that contains
		// it.
		store.AddComponent<InGameStore>()._noOfCoins = storeCoinsText;

		HUDManager hm = hudGo.AddComponent<HUDManager>();
		hm._cannonText = counts[0]; hm._shieldText = counts[1]; hm._arrowsText = counts[2]; hm._brigadeText = counts[3];
		hm._storeCoins = storeCoins;

		GameObject pause = UI("PauseScreen", canvas.transform, 400, 240, 0, 0, false);
		Btn("Resume", pause.transform, 400, 300, 160, 50);
		Btn("Restart", pause.transform, 400, 240, 160, 50);
		Btn("MainMenu", pause.transform, 400, 180, 160, 50);
		GameObject confirm = UI("ConfirmationMsg", pause.transform, 400, 240, 0, 0, false);
		Label("Text", confirm.transform, "GO TO THE MAIN MENU?");
		Btn("Yes", confirm.transform, 340, 200);
		Btn("No", confirm.transform, 460, 200);
		confirm.AddComponent<ConfirmationMsg>();
		// The confirmation box is built inside the pause screen and handed to PauseMenu.
		pause.AddComponent<PauseMenu>().ConfirmationMsgBox = confirm;

		GameObject over = UI("GameOver", canvas.transform, 400, 240, 0, 0, false);
		Label("Count", UI("NumberOfKills", over.transform, 300, 350).transform, "0");
		Label("Count", UI("Coins", over.transform, 500, 350).transform, "0");
		string[] overButtons = { "Mainmenu", "Restart", "Facebook", "Twitter", "Respawn" };
		for (int i = 0; i < overButtons.Length; i++)
			Btn(overButtons[i], over.transform, 120 + i * 140, 120, 120, 50);
		GameObject fb = UI("FbShareScreen", over.transform, 400, 240, 0, 0, false);
		Btn("Share", fb.transform, 300, 240); Btn("Invite", fb.transform, 500, 240); Btn("Back", fb.transform, 400, 160);
		fb.AddComponent<GameOverFBShare>();
		GameObject respawn = UI("RespawnScreen", over.transform, 400, 240, 0, 0, false);
		Btn("WatchAd", respawn.transform, 300, 240); Btn("ReviveByCoins", respawn.transform, 500, 240); Btn("Back", respawn.transform, 400, 160);
		// The coin warning nests inside the respawn screen and starts inactive.
		GameObject popUp = UI("PopUp", respawn.transform, 400, 240, 0, 0, false);
		Label("Text", popUp.transform, "NOT ENOUGH COINS");
		Btn("OK", popUp.transform, 400, 200);
		respawn.AddComponent<RespawnScreen>();
		over.AddComponent<GameOverScreen>();
	}
}
