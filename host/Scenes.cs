// The host's scenes: builds in code what the game's scenes and prefabs would hold ("Main" with the
// game's objects and UI, "Patterns" with every pattern), with blank placeholder art and sounds, and
// delivers what a user or the physics would between frames: taps, the finish door, traps, enemies,
// going offline.
// The tests build their scene with the same code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
	/// <summary>
	/// The first name becomes the root bone and every other bone a direct child of it; this order
	/// also fixes the bone array that every body renderer shares.
	/// </summary>
	static readonly string[] boneNames = { "Base", "Belly", "Chest", "Head", "Arm.R", "Forearm.R", "Hand.R", "Arm.L", "Forearm.L", "Hand.L", "Thigh.R", "Leg.R", "Foot.R", "Thigh.L", "Leg.L", "Foot.L" };
	/// <summary>
	/// Hero index i selects skins at i*3 (head), i*3+1 (torso) and i*3+2 (legs), the order in which
	/// BuildAssets adds them.
	/// </summary>
	static readonly string[] heroes = { "Prince", "Knight", "Rogue" };
	/// <summary>
	/// Every button made by Tap, stored under its tap name; several buttons can share a name, and
	/// Tap(string, string) presses all of them.
	/// </summary>
	static List<(string tap, Button button)> buttons = new List<(string, Button)>();

	// Prefabs and assets: made once, kept across scene loads (as assets are) in an inactive holder.
	static GameObject assets;
	static Ragdoll ragdoll;
	static List<BodySkin> skins;
	static List<Weapon> weapons;
	static ResourceManager.Sounds sounds;
	static ResourceManager.Prefabs prefabs;
	static FullEnvironment[] environments;

	public static void Register()
	{
		Engine.AddScene("Main", BuildMain);
		Engine.AddScene("Patterns", BuildPatterns);
	}

	static GameObject Obj(string name, Transform parent, params Type[] types)
	{
		GameObject g = new GameObject(name, types);
		// With worldPositionStays false the new object sits at its parent's local origin; with no
		// parent it stays at the root.
		if (parent)
			g.transform.SetParent(parent, false);
		return g;
	}

	static T Add<T>(string name, Transform parent, float x = 0) where T : Component
	{
		T c = Obj(name, parent).AddComponent<T>();
		c.transform.localPosition = new Vector3(x, 0, 0);
		return c;
	}

	static T UI<T>(string name, Transform parent, bool active = true) where T : Component
	{
		GameObject g = Obj(name, parent, typeof(RectTransform));
		g.SetActive(active);
		// Because the object is created with a RectTransform, UI<RectTransform> returns that one
		// instead of adding a second.
		return g.GetComponent<T>() ?? g.AddComponent<T>();
	}

	static T Screen<T>(string name, Transform parent) where T : MenuScreen
	{
		// Screens start inactive, that is closed, and get an Animator so that MenuScreen.Open with
		// animate can play Open on them.
		T screen = UI<T>(name, parent, false);
		screen.anim = screen.gameObject.AddComponent<Animator>();
		return screen;
	}

	static Button Tap(string tap, Transform parent, UnityAction call)
	{
		Button b = UI<Button>(tap, parent);
		b.gameObject.AddComponent<Animator>();
		b.onClick.AddListener(call);
		buttons.Add((tap, b));
		return b;
	}

	static AudioClip Clip(string name, float seconds)
	{
		// A blank mono clip at 44100 samples per second; e.g. 0.5 s gives 22050 samples, and the
		// clip's length sets how long Audio.PlayClip keeps the sound object.
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
	}

	// A body: bones named as Ragdoll.Reset finds them, and the three base renderers the skins bind to.
	static SkinnedMeshRenderer[] Body(Transform parent, bool physics)
	{
		List<Transform> bones = new List<Transform>();
		foreach (string n in boneNames)
		{
			GameObject bone = Obj(n, bones.Count > 0 ? bones[0] : parent);
			if (physics)
				bone.AddComponent<Rigidbody>();
			bones.Add(bone.transform);
		}
		// Index 0, 1 and 2 are the head, torso and legs renderers, the order in which Pawn and
		// BuildAssets read them.
		return new[] { "Head", "Torso", "Legs" }.Select(n =>
		{
			SkinnedMeshRenderer r = Add<SkinnedMeshRenderer>(n, parent);
			r.bones = bones.ToArray();
			r.rootBone = bones[0];
			return r;
		}).ToArray();
	}

	static T Pawn<T>(string name, Transform parent, int hero, float x = 0) where T : PawnBase
	{
		GameObject g = Obj(name, null, typeof(Collider));
		GameObject model = Obj("Model", g.transform);
		SkinnedMeshRenderer[] body = Body(model.transform, false);
		// The Ragdoll is added only to gather the named bones into pawn.bones, and is then
		// destroyed.
		Ragdoll names = model.AddComponent<Ragdoll>();
		T pawn = g.AddComponent<T>();
		pawn.bones = names.bones;
		Object.Destroy(names);
		pawn.baseHeadRenderer = body[0];
		pawn.baseTorsoRenderer = body[1];
		pawn.baseLegsRenderer = body[2];
		pawn.holster = Obj("Holster", pawn.bones.chest).transform;
		// SetupWithSkins takes legs, torso, head; e.g. hero 1 gets skins 5, 4 and 3, and -1 leaves
		// the weapon unset.
		pawn.SetupWithSkins(skins[hero * 3 + 2], skins[hero * 3 + 1], skins[hero * 3], -1);
		// Only Pawn types get a model to hide and a ragdoll prefab, both used by Pawn.Death; a
		// DummyPawn needs neither.
		if (pawn is Pawn p)
		{
			p.model = model;
			p.ragdollPrefab = ragdoll;
		}
		g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, 0, 0);
		return pawn;
	}

	static void BuildAssets()
	{
		assets = Obj("Assets", null);
		// The holder is inactive, so the objects kept here get no updates, and it is kept across
		// scene loads, so a reload of Main reuses them.
		assets.SetActive(false);
		Object.DontDestroyOnLoad(assets);
		Transform a = assets.transform;

		sounds = new ResourceManager.Sounds();
		// Reflection gives every AudioGroup field of Sounds one clip named after the field: 2 s
		// for winJingle, 0.5 s for each of the others.
		foreach (FieldInfo f in typeof(ResourceManager.Sounds).GetFields().Where(f => f.FieldType == typeof(AudioGroup)))
			f.SetValue(sounds, new AudioGroup { clips = new[] { Clip(f.Name, f.Name == "winJingle" ? 2 : 0.5f) } });
		environments = new[] { "Dungeon", "Tower" }.Select(n =>
		{
			FullEnvironment e = ScriptableObject.CreateInstance<FullEnvironment>();
			e.name = n;
			e.ambientClip = Clip(n, 30);
			return e;
		}).ToArray();

		// Nine skins in hero order, each hero's head, torso and legs: Prince 0 to 2, Knight 3 to
		// 5, Rogue 6 to 8.
		skins = new List<BodySkin>();
		foreach (string hero in heroes)
			foreach (SkinElement.Type type in new[] { SkinElement.Type.Head, SkinElement.Type.Torso, SkinElement.Type.Legs })
			{
				BodySkin s = Add<BodySkin>(hero + " " + type, a);
				s.type = type;
				s.skinnedRenderers = new[] { Add<SkinnedMeshRenderer>("Mesh", s.transform) };
				skins.Add(s);
			}
		weapons = new[] { "Sword", "Axe" }.Select(n =>
		{
			Weapon w = Add<Weapon>(n, a);
			w.type = SkinElement.Type.Weapon;
			return w;
		}).ToList();

		GameObject r = Obj("Ragdoll", null);
		SkinnedMeshRenderer[] body = Body(Obj("Armature", r.transform).transform, true);
		ragdoll = r.AddComponent<Ragdoll>();
		ragdoll.armatureHolder = r.transform;
		ragdoll.baseHeadRenderer = body[0];
		ragdoll.baseTorsoRenderer = body[1];
		ragdoll.baseLegsRenderer = body[2];
		ragdoll.detachingBones = new[] { ragdoll.bones.head };
		r.transform.SetParent(a, false);

		FlyGem gem = Add<FlyGem>("Gem", a);
		gem.model = Obj("Model", gem.transform).transform;
		gem.sizeCurve = AnimationCurve.EaseInOut(0, 1, 1, 0);
		// The UI dummy wears the Prince's skins; the prefab skeleton wears the Knight's.
		prefabs = new ResourceManager.Prefabs
		{
			flyGem = gem,
			uiPawnDummy = Pawn<DummyPawn>("UI Pawn", a, 0),
			enemies = new Enemy[] { Pawn<SkeletonEnemy>("Skeleton", a, 1) },
			spikedBlood = Gore("Spiked Blood", a),
			simpleBloodSpurt = Gore("Blood Spurt", a)
		};
	}

	static GoreEffect Gore(string name, Transform parent)
	{
		GoreEffect g = Add<GoreEffect>(name, parent);
		Add<ParticleSystem>("Drops", g.transform);
		return g;
	}

	static Level NewLevel(Level.ProgressionType type, int min, int max, FullEnvironment environment, params string[] start)
	{
		Level l = ScriptableObject.CreateInstance<Level>();
		l.progressionType = type;
		l.minDifficulty = min;
		l.maxDifficulty = max;
		l.startPatterns = start;
		// Every level ends with the pattern named End, which BuildPatterns makes.
		l.endPattern = "End";
		l.environment = environment;
		return l;
	}

	static void BuildMain()
	{
		// Assets are built on the first load only; later loads of Main reuse them.
		if (!assets)
			BuildAssets();
		// The previous load's buttons are dropped, so taps reach only this scene's buttons.
		buttons.Clear();

		GameLogic logic = Add<GameLogic>("GameLogic", null);
		logic.gameObject.AddComponent<AnalyticsInit>();
		// The first level is manual: it starts with the Run, Tutorial and Spikes patterns at
		// difficulty 0 to 1 in the Dungeon. The second is random at difficulty 1 in the Tower, and
		// the third is random at 1 to 2 with no environment.
		logic.levels = new[]
		{
			NewLevel(Level.ProgressionType.Manual, 0, 1, environments[0], "Run", "Tutorial", "Spikes"),
			NewLevel(Level.ProgressionType.Random, 1, 1, environments[1]),
			NewLevel(Level.ProgressionType.Random, 1, 2, null)
		};
		logic.LateLevelPatterns = new[] { new UnlockedPatterns { UnlockPatternsAtLevel = 3, PatternsToUnlock = new[] { "Guard" } } };
		logic.tutorialPatterns = new[] { "Tutorial" };
		logic.Next10LvlMinDiff = new[] { 1, 2 };
		logic.Next10LvlMaxDiff = new[] { 2, 2 };
		logic.randomLevelLength = new[] { 40, 60 };
		logic.randomEnvironments = environments;
		logic.defaultHeadSkin = skins[0];
		logic.defaultTorsoSkin = skins[1];
		logic.defaultLegsSkin = skins[2];
		logic.defaultWeapon = weapons[0];

		ResourceManager resources = Add<ResourceManager>("Resources", null);
		resources.sounds = sounds;
		resources.prefabs = prefabs;
		resources.skinElemnets = skins;
		resources.weapons = weapons;

		World world = Add<World>("World", null);
		world.ambientSource = world.gameObject.AddComponent<AudioSource>();
		Add<Background>("Background", null);
		GameCamera camera = Add<GameCamera>("Camera", null);
		camera.cam = camera.gameObject.AddComponent<Camera>();
		// GameCamera keeps the camera 3 units right of the hero while in Normal mode.
		camera.offset = 3;
		// The hero wears the Prince's skins and, through Player.Awake, becomes The.player.
		Pawn<Player>("Hero", null, 0);
		Purchaser purchaser = Add<Purchaser>("Purchaser", null);
		SocialSystem social = Add<SocialSystem>("Social", null);

		GameUI ui = UI<GameUI>("UI", null);
		Transform c = ui.transform;
		ui.canvas = ui.gameObject.AddComponent<Canvas>();
		ui.loadingScreen = UI<RectTransform>("Loading", c).gameObject;
		ui.loadingBar = UI<Image>("Bar", ui.loadingScreen.transform);
		ui.loadingBar.fillAmount = 0;
		ui.fader = UI<Image>("Fader", c);
		// The fader starts as opaque black; FadeToGame brings its alpha down to 0.
		ui.fader.color = Color.black;
		ui.top = UI<RectTransform>("Top", c, false).gameObject;
		ui.scoreText = UI<Text>("Score", ui.top.transform);
		ui.levelText = UI<Text>("Level", ui.top.transform);
		ui.shopNotification = UI<RectTransform>("Shop Notification", ui.top.transform).gameObject;
		ui.gemTarget = ui.scoreText.transform;
		ui.gemTarget.localPosition = new Vector3(80, 180, 0);
		ui.leftSide = UI<RectTransform>("Left", c);
		ui.leftSide.localPosition = new Vector3(-100, 0, 0);
		ui.rightSide = UI<RectTransform>("Right", c);
		ui.rightSide.localPosition = new Vector3(100, 0, 0);
		ui.blockerRect = UI<RectTransform>("Blocker", c, false);

		ui.controls = UI<ControlsUI>("Controls", c, false);
		// One button per BoyControlButton.Type, named after its value; press and release taps
		// parse that value without regard to case.
		foreach (BoyControlButton.Type type in Enum.GetValues(typeof(BoyControlButton.Type)))
		{
			BoyControlButton b = UI<BoyControlButton>(type.ToString(), ui.controls.transform);
			b.type = type;
			b.backgroundImage = b.gameObject.AddComponent<Image>();
			b.iconImage = UI<Image>("Icon", b.transform);
			b.normalSprite = new Sprite { name = "normal" };
			b.pressedSprite = new Sprite { name = "pressed" };
			b.normalIconSprite = new Sprite { name = "normal icon" };
			b.pressedIconSprite = new Sprite { name = "pressed icon" };
		}

		ui.mainMenuScreen = Screen<MenuScreen>("MainMenu", c);
		Transform m = ui.mainMenuScreen.transform;
		// Each Tap name is what a host tap must match; e.g. play calls GameLogic.StartGame.
		Tap("play", m, logic.StartGame);
		Tap("shop", m, ui.OpenShop);
		Tap("restore", m, purchaser.RestorePurchases);
		Tap("leaderboard", m, SocialSystem.ShowLeaderboard);
		Tap("signout", m, social.OnLogOut);
		m.gameObject.AddComponent<OptionsMenu>().removeAdsButton = Tap("removeads", m, purchaser.BuyRemoveAds).gameObject;

		CharacterSelectionScreen select = ui.charSelectScreen = Screen<CharacterSelectionScreen>("CharacterSelection", c);
		select.acceptButton = Tap("accept", select.transform, select.AcceptButton);
		select.slots = heroes.Select((hero, i) =>
		{
			CharacterSlot slot = UI<CharacterSlot>(hero, select.transform);
			slot.characterName = hero;
			slot.anim = slot.gameObject.AddComponent<Animator>();
			slot.pawnHolder = UI<RectTransform>("Holder", slot.transform);
			slot.headSkin = skins[i * 3];
			slot.torsoSkin = skins[i * 3 + 1];
			slot.legSkin = skins[i * 3 + 2];
			// Slot buttons are numbered from 1, so the taps slot and 1 join to slot1 and select
			// the Prince.
			Tap("slot" + (i + 1), slot.transform, slot.Select);
			return slot;
		}).ToArray();

		ui.gameOverScreen = Screen<GameOverScreen>("GameOver", c);
		Tap("restart", ui.gameOverScreen.transform, logic.RestartGame);
		// The shop's button below is also named gems, so one gems tap presses both while both
		// exist.
		Tap("gems", ui.gameOverScreen.transform, ui.gameOverScreen.WatchAd);
		ReviveScreen revive = ui.secondChanceScreen = Screen<ReviveScreen>("Revive", c);
		Tap("watchad", revive.transform, revive.WatchAd);
		Tap("potion", revive.transform, revive.UsePotion);
		Tap("nothanks", revive.transform, logic.CancelRevive);
		ui.shopMenu = Screen<ShopMenu>("Shop", c);
		Tap("gems", ui.shopMenu.transform, ui.shopMenu.WatchAd);
		Tap("closeshop", ui.shopMenu.transform, ui.CloseShop);
		ui.rateUs = Screen<MenuScreen>("RateUs", c);
		Tap("closerate", ui.rateUs.transform, () => ui.rateUs.Close(true));
		// MenuScreen.Open finds this screen by its name when GameUI.ShowIntegrationLoading runs;
		// it shares the closeerror name with the error popup.
		MenuScreen loading = Screen<MenuScreen>("IntegrationLoading", c);
		ui.integrationText = UI<Text>("Message", loading.transform);
		Tap("closeerror", loading.transform, purchaser.CloseErrorPopup);
		MenuScreen error = Screen<MenuScreen>("ErrorPopup", c);
		ui.errorText = UI<Text>("Message", error.transform);
		Tap("closeerror", error.transform, purchaser.CloseErrorPopup);
	}

	static Pattern NewPattern(string name, Transform root, Pattern.Type type, int difficulty, float length, bool puzzle = true)
	{
		Pattern p = Add<Pattern>(name, root);
		p.type = type;
		// Only Puzzle patterns can be puzzles; Tutorial and End pass false to opt out.
		p.isPuzzle = puzzle && type == Pattern.Type.Puzzle;
		p.difficulty = difficulty;
		p.endPoint = Obj("End Point", p.transform).transform;
		// The end point sits length units along x, and the next pattern starts there; e.g. Run is
		// 12 long and Run2 is 8.
		p.endPoint.localPosition = new Vector3(length, 0, 0);
		Add<Platform>("Ground", p.transform);
		return p;
	}

	static void Spikes(Pattern p, float x)
	{
		Add<SpikePlatform>("Spikes", p.transform, x).gameObject.AddComponent<Collider>();
	}

	static void BuildPatterns()
	{
		Transform root = Obj("Patterns", null).transform;
		NewPattern("Run", root, Pattern.Type.RunPiece, 0, 12);
		NewPattern("Run2", root, Pattern.Type.RunPiece, 0, 8);
		Pattern p = NewPattern("Spikes", root, Pattern.Type.Puzzle, 1, 10);
		Spikes(p, 5);
		// Three choices, the last one null; Pattern.Generate picks index 0, 1 or 2 from its seed,
		// so a seed can give Crate, Barrel or the null entry.
		Add<SpawnRandomObjects>("Variants", p.transform).prefabList = new[] { Add<Block>("Crate", p.transform, 3).gameObject, Add<Block>("Barrel", p.transform, 3).gameObject, null };
		p = NewPattern("Gap", root, Pattern.Type.Puzzle, 1, 10);
		Spikes(p, 3);
		Add<CrumblingPlatform>("Bridge", p.transform, 6);
		p = NewPattern("Guard", root, Pattern.Type.Puzzle, 2, 14);
		// The Guard skeleton wears the Rogue's skins and stands at x 7, before spikes at 11.
		p.enemies = new Enemy[] { Pawn<SkeletonEnemy>("Skeleton", p.transform, 2, 7) };
		Spikes(p, 11);
		Spikes(NewPattern("Tutorial", root, Pattern.Type.Puzzle, 0, 10, false), 6);
		p = NewPattern("End", root, Pattern.Type.Puzzle, 0, 10, false);
		Add<FinishDoor>("Finish Door", p.transform, 5).gameObject.AddComponent<Collider>();
		root.gameObject.SetActive(false);
	}

	/// Delivers one tap (or touch, or device change) as a user or the physics would.
	public static void Tap(string tap, string value = null)
	{
		switch (tap)
		{
			case "walk":
				Walk(float.Parse(value, CultureInfo.InvariantCulture));
				break;
			case "finish":
				Touch(The.finishDoor);
				break;
			case "trap":
			case "enemy":
				float x = The.player.transform.position.x;
				// Traps are every SpikePlatform under the world, inactive ones too; enemies are
				// only the living ones.
				IEnumerable<Component> things = tap == "trap" ? The.world.GetComponentsInChildren<SpikePlatform>(true) : The.gameLogic.enemies.Where(e => e.alive);
				// The nearest is found by x alone; e.g. a hero at 10 with spikes at 8 and 13 picks
				// 8. When nothing is found the result is null, which Touch ignores.
				Touch(things.OrderBy(t => Mathf.Abs(t.transform.position.x - x)).FirstOrDefault());
				break;
			case "press":
			case "release":
				// The value names a BoyControlButton.Type, case ignored; press holds the button
				// down and release lets it go.
				The.gameUI.controls.Press(Enum.Parse<BoyControlButton.Type>(value, true), tap == "press");
				break;
			case "skipad":
				Heyzap.HZIncentivizedAd.skipNextVideo = true;
				break;
			case "offline":
			case "online":
				Application.internetReachability = tap == "offline" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "wait":
				Engine.Seconds(float.Parse(value, CultureInfo.InvariantCulture));
				break;
			default:
				// Any other tap presses every still-existing button named tap plus value; a null
				// value adds nothing, so play matches play.
				foreach (var b in buttons.Where(b => b.tap == tap + value && b.button))
					b.button.Press();
				break;
		}
	}

	// The hero reaches a thing and the physics reports the touch.
	static void Touch(Component thing)
	{
		if (!thing || !The.player.alive)
			return;
		// The hero is moved onto the thing first; then the thing's OnTriggerEnter receives the
		// hero's Collider, as it would from the physics.
		The.player.SnapToPosition(thing.transform.position);
		thing.SendMessage("OnTriggerEnter", The.player.GetComponent<Collider>());
	}

	// The hero runs to x with the on-screen controls.
	static void Walk(float x)
	{
		// sign keeps the remaining distance positive while the target is still ahead in the chosen
		// direction.
		BoyControlButton.Type way = x > The.player.transform.position.x ? BoyControlButton.Type.Right : BoyControlButton.Type.Left;
		float sign = way == BoyControlButton.Type.Right ? 1 : -1;
		The.gameUI.controls.Press(way, true);
		// Runs at most 3600 frames and stops early if the hero dies, gameplay ends, or he reaches
		// or passes x; e.g. going from 20 to 15 means left, with sign -1, until his x is 15 or
		// less.
		for (int i = 0; i < 3600 && The.player.alive && The.gameLogic.mode == GameMode.Gameplay && (x - The.player.transform.position.x) * sign > 0; i++)
			Engine.Frames(1);
		The.gameUI.controls.Press(way, false);
	}
}
